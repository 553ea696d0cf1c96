/*
 * User entity holding only its Guid key; audit logs refer to it.
 */
namespace ProGradeFinance.Domain.Entities;

public class User
{
    public Guid Id { get; set; }
}
