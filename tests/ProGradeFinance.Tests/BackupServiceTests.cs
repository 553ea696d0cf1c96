/*
 * Checks that a restore returns the database to the moment of the backup. One account is saved
 * before the backup and a second after it, and only one remains after restoring. A path that does
 * not exist throws.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ProGradeFinance.Domain.Entities;
using ProGradeFinance.Domain.Interfaces;
using ProGradeFinance.Infrastructure.Data;

namespace ProGradeFinance.Tests;

public class BackupServiceTests
{
    [Fact]
    public async Task RestoreBringsBackTheBackupsState()
    {
        using var provider = TestHost.Create();
        // A context that keeps its connection open, as one does after a restore: commits stay in the WAL.
        using var open = provider.CreateScope();
        await open.ServiceProvider.GetRequiredService<AppDbContext>().Database.OpenConnectionAsync();
        // The helper saves in a fresh scope, so the commit goes through its own context.
        await AddAsync(provider, new Account());
        string backup;
        using (var scope = provider.CreateScope())
        {
            var backups = scope.ServiceProvider.GetRequiredService<IBackupService>();
            backup = await backups.CreateBackupAsync();
            Assert.Contains(backup, await backups.GetBackupFilesAsync());
        }
        // This account exists only after the backup was taken.
        await AddAsync(provider, new Account());

        using (var scope = provider.CreateScope())
        {
            var backups = scope.ServiceProvider.GetRequiredService<IBackupService>();
            // Appending ".missing" gives a path with no file behind it.
            await Assert.ThrowsAsync<FileNotFoundException>(() => backups.RestoreBackupAsync(backup + ".missing"));
            await backups.RestoreBackupAsync(backup);
        }
        // A new scope reads through a fresh context, so the count comes from the restored file.
        using (var scope = provider.CreateScope())
            Assert.Single(await scope.ServiceProvider.GetRequiredService<IUnitOfWork>().Accounts.GetAllAsync());
    }

    /// <summary>
    /// Adds one account and saves it in its own short-lived scope.
    /// </summary>
    private static async Task AddAsync(IServiceProvider provider, Account account)
    {
        using var scope = provider.CreateScope();
        var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWork>();
        await unitOfWork.Accounts.AddAsync(account);
        await unitOfWork.SaveChangesAsync();
    }
}
