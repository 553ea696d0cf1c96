/*
 * Checks the registrations and the simpler services: every registered service in the program's
 * namespaces resolves, and ciphertext decrypts in a separate instance. A password hash verifies
 * only the exact password, and a sync records its time while reporting no connection.
 */
using Microsoft.Extensions.DependencyInjection;
using ProGradeFinance.Domain.Interfaces;
using ProGradeFinance.Infrastructure.Services;

namespace ProGradeFinance.Tests;

public class ServiceTests
{
    [Fact]
    public void EveryRegisteredServiceResolves()
    {
        var registered = new List<Type>();
        // The callback runs after AddInfrastructure, so it sees every registration made there.
        using var provider = TestHost.Create(services => registered.AddRange(services.Select(d => d.ServiceType)));
        using var scope = provider.CreateScope();
        // Counts only types from the program's namespaces, leaving out framework registrations.
        Assert.Equal(9, registered.Count(t => t.Namespace!.StartsWith("ProGradeFinance")));
        foreach (var type in registered.Where(t => t.Namespace!.StartsWith("ProGradeFinance")))
            Assert.NotNull(scope.ServiceProvider.GetRequiredService(type));
    }

    [Fact]
    public void EncryptionKeyIsKeptInTheKeystore()
    {
        using var provider = TestHost.Create();
        var cipher = provider.GetRequiredService<IEncryptionService>().Encrypt("account 1234");
        Assert.NotEqual("account 1234", cipher);
        // A separately constructed instance still decrypts, so the key does not live in one
        // instance.
        Assert.Equal("account 1234", new EncryptionService().Decrypt(cipher));
    }

    [Fact]
    public void PasswordHashVerifiesOnlyItsPassword()
    {
        using var provider = TestHost.Create();
        var passwords = provider.GetRequiredService<IPasswordService>();
        var hash = passwords.HashPassword("s3cret");
        Assert.True(passwords.VerifyPassword("s3cret", hash));
        // The wrong password differs only in letter case.
        Assert.False(passwords.VerifyPassword("S3cret", hash));
    }

    [Fact]
    public async Task SyncRecordsItsTimeAndReportsOffline()
    {
        using var provider = TestHost.Create();
        var sync = provider.GetRequiredService<ICloudSyncService>();
        var userId = Guid.NewGuid();
        // No sync has run yet for this new id.
        Assert.Null(await sync.GetLastSyncTimeAsync(userId));
        Assert.True(await sync.SyncAsync(userId));
        Assert.NotNull(await sync.GetLastSyncTimeAsync(userId));
        Assert.False(await sync.IsConnectedAsync());
    }
}
