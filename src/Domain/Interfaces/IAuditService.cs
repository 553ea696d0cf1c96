/*
 * Writes audit records and reads them back, either by page or for one entity. The tests expect
 * pages newest first and, when no description is given, the text "Create Account" (action, then
 * entity type).
 */
using ProGradeFinance.Domain.Entities;
using ProGradeFinance.Domain.Enums;

namespace ProGradeFinance.Domain.Interfaces;

public interface IAuditService
{
    Task LogAsync(string entityType, Guid entityId, AuditAction action, Guid userId,
        string? oldValues = null, string? newValues = null, string? description = null, CancellationToken ct = default);
    Task<IReadOnlyList<AuditLog>> GetLogsAsync(int page, int pageSize, CancellationToken ct = default);
    Task<IReadOnlyList<AuditLog>> GetLogsForEntityAsync(string entityType, Guid entityId, CancellationToken ct = default);
}
