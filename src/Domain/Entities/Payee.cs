/*
 * Payee entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class Payee
{
    public Guid Id { get; set; }
}
