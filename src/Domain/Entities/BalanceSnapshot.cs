/*
 * Balance snapshot entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class BalanceSnapshot
{
    public Guid Id { get; set; }
}
