/*
 * Account entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class Account
{
    public Guid Id { get; set; }
}
