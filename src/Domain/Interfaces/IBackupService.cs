/*
 * Copies the database to a backup file, lists the backup files and restores one. In the tests,
 * restoring a path that does not exist throws FileNotFoundException.
 */
namespace ProGradeFinance.Domain.Interfaces;

public interface IBackupService
{
    Task<string> CreateBackupAsync(string? destinationPath = null, CancellationToken ct = default);
    Task RestoreBackupAsync(string backupPath, CancellationToken ct = default);
    Task<IReadOnlyList<string>> GetBackupFilesAsync(CancellationToken ct = default);
}
