/*
 * Loan entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class Loan
{
    public Guid Id { get; set; }
}
