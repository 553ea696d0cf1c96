/*
 * Transaction entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class Transaction
{
    public Guid Id { get; set; }
}
