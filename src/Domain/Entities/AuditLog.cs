/*
 * Records one change: the entity it touched, the kind of change, the acting user, optional old and
 * new values and a description. CreatedAt is set in UTC when the object is built.
 */
using ProGradeFinance.Domain.Enums;

namespace ProGradeFinance.Domain.Entities;

public class AuditLog
{
    public Guid Id { get; set; }
    public string EntityType { get; set; } = string.Empty;
    public Guid EntityId { get; set; }
    public AuditAction Action { get; set; }
    public Guid UserId { get; set; }
    public User? User { get; set; }
    public string? OldValues { get; set; }
    public string? NewValues { get; set; }
    public string Description { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
}
