/*
 * Category entity holding only its Guid key.
 */
namespace ProGradeFinance.Domain.Entities;

public class Category
{
    public Guid Id { get; set; }
}
