/*
 * Loan payment entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class LoanPayment
{
    public Guid Id { get; set; }
}
