/*
 * Budget entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class Budget
{
    public Guid Id { get; set; }
}
