/*
 * Holds the UTC time of the last SyncAsync call in memory. Since the service is registered as a
 * singleton, that one value is shared across every user ID. It stays null until the first sync in
 * the process.
 */
using ProGradeFinance.Domain.Interfaces;

namespace ProGradeFinance.Infrastructure.Services;

public class CloudSyncService : ICloudSyncService
{
    private DateTime? _lastSyncTime;

    public Task<bool> SyncAsync(Guid userId, CancellationToken ct = default)
    {
        _lastSyncTime = DateTime.UtcNow;
        return Task.FromResult(true);
    }

    public Task<bool> IsConnectedAsync(CancellationToken ct = default)
    {
        try
        {
            using var client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(3) };
            return Task.FromResult(false);
        }
        catch
        {
            return Task.FromResult(false);
        }
    }

    public Task<DateTime?> GetLastSyncTimeAsync(Guid userId, CancellationToken ct = default)
    {
        return Task.FromResult(_lastSyncTime);
    }
}
