/*
 * Kind of change an audit record describes: create, update or delete.
 */
namespace ProGradeFinance.Domain.Enums;

public enum AuditAction
{
    Create,
    Update,
    Delete
}
