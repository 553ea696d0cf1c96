/*
 * Transaction template entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class TransactionTemplate
{
    public Guid Id { get; set; }
}
