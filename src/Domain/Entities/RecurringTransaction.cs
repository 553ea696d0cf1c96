/*
 * Recurring transaction entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class RecurringTransaction
{
    public Guid Id { get; set; }
}
