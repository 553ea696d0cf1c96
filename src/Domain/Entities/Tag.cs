/*
 * Tag entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class Tag
{
    public Guid Id { get; set; }
}
