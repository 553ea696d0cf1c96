/*
 * Syncs a user's data and reports the connection and last sync time. The tests expect null before
 * the first sync.
 */
namespace ProGradeFinance.Domain.Interfaces;

public interface ICloudSyncService
{
    Task<bool> SyncAsync(Guid userId, CancellationToken ct = default);
    Task<bool> IsConnectedAsync(CancellationToken ct = default);
    Task<DateTime?> GetLastSyncTimeAsync(Guid userId, CancellationToken ct = default);
}
