/*
 * Overall monthly budget entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class OverallMonthlyBudget
{
    public Guid Id { get; set; }
}
