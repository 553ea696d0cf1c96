/*
 * Project entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class Project
{
    public Guid Id { get; set; }
}
