/*
 * Writes audit entries through the scoped AppDbContext and reads them back newest first. A read
 * returns either one page across all entities or the full history of one entity, with each entry's
 * user loaded. Reads are untracked, so changes to returned entries are not picked up by a later
 * save.
 */
using Microsoft.EntityFrameworkCore;
using ProGradeFinance.Domain.Entities;
using ProGradeFinance.Domain.Enums;
using ProGradeFinance.Domain.Interfaces;
using ProGradeFinance.Infrastructure.Data;

namespace ProGradeFinance.Infrastructure.Services;

public class AuditService : IAuditService
{
    private readonly AppDbContext _context;

    public AuditService(AppDbContext context)
    {
        _context = context;
    }

    public async Task LogAsync(string entityType, Guid entityId, AuditAction action, Guid userId,
        string? oldValues = null, string? newValues = null, string? description = null, CancellationToken ct = default)
    {
        // A null description falls back to the action's enum name, a space, then the entity type.
        var log = new AuditLog
        {
            EntityType = entityType,
            EntityId = entityId,
            Action = action,
            UserId = userId,
            OldValues = oldValues,
            NewValues = newValues,
            Description = description ?? $"{action} {entityType}"
        };
        await _context.AuditLogs.AddAsync(log, ct);
        // This save commits every pending change in the scoped context, not just this entry, and
        // writes the entry at once instead of waiting for a later unit-of-work save.
        await _context.SaveChangesAsync(ct);
    }

    public async Task<IReadOnlyList<AuditLog>> GetLogsAsync(int page, int pageSize, CancellationToken ct = default)
    {
        // Pages are 1-based: page 3 with pageSize 20 skips 40 entries and returns entries 41 to
        // 60.
        return await _context.AuditLogs
            .AsNoTracking()
            .Include(a => a.User)
            .OrderByDescending(a => a.CreatedAt)
            .Skip((page - 1) * pageSize)
            .Take(pageSize)
            .ToListAsync(ct);
    }

    public async Task<IReadOnlyList<AuditLog>> GetLogsForEntityAsync(string entityType, Guid entityId, CancellationToken ct = default)
    {
        return await _context.AuditLogs
            .AsNoTracking()
            .Include(a => a.User)
            .Where(a => a.EntityType == entityType && a.EntityId == entityId)
            .OrderByDescending(a => a.CreatedAt)
            .ToListAsync(ct);
    }
}
