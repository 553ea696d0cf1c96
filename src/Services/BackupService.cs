/*
 * Copies the live SQLite database to a timestamped file, or from a chosen file back into it, with
 * SQLite's online backup run on the context's own connection. It also lists the backups kept in a
 * per-user folder. The database location is parsed from the context's connection string, falling
 * back to the same default path AddInfrastructure uses. The backup folder is created when the
 * service is constructed, so listing works before any backup exists.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using ProGradeFinance.Domain.Interfaces;
using ProGradeFinance.Infrastructure.Data;

namespace ProGradeFinance.Infrastructure.Services;

public class BackupService : IBackupService
{
    private readonly AppDbContext _context;
    private readonly string _backupDirectory;

    public BackupService(AppDbContext context)
    {
        _context = context;
        _backupDirectory = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "ProGradeFinance", "Backups");
        System.IO.Directory.CreateDirectory(_backupDirectory);
    }

    public async Task<string> CreateBackupAsync(string? destinationPath = null, CancellationToken ct = default)
    {
        // The timestamp is local time to the second, so default backup names sort in creation
        // order.
        var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
        var fileName = $"ProGradeFinance_Backup_{timestamp}.db";
        // An explicit destinationPath replaces the whole default path, so such a backup lands
        // outside _backupDirectory and is not listed by GetBackupFilesAsync.
        var backupPath = destinationPath ?? System.IO.Path.Combine(_backupDirectory, fileName);

        var dbPath = GetDatabasePath();
        if (string.IsNullOrEmpty(dbPath) || !System.IO.File.Exists(dbPath))
        {
            throw new InvalidOperationException("Database file not found.");
        }

        // The file check above already requires the database file, and EnsureCreatedAsync then
        // makes sure its schema exists before copying.
        await _context.Database.EnsureCreatedAsync(ct);
        // SQLite's backup API copies the commits that still stand in the WAL too.
        await _context.Database.OpenConnectionAsync(ct);
        // Pooling is off so that disposing this connection releases the backup file instead of
        // leaving a pooled handle on it.
        using (var backup = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = backupPath, Pooling = false }.ToString()))
            await Task.Run(() => ((SqliteConnection)_context.Database.GetDbConnection()).BackupDatabase(backup), ct);
        await _context.Database.CloseConnectionAsync();
        return backupPath;
    }

    public async Task RestoreBackupAsync(string backupPath, CancellationToken ct = default)
    {
        if (!System.IO.File.Exists(backupPath))
        {
            throw new System.IO.FileNotFoundException("Backup file not found.", backupPath);
        }

        var dbPath = GetDatabasePath();
        if (string.IsNullOrEmpty(dbPath))
        {
            throw new InvalidOperationException("Cannot determine database path.");
        }

        // SQLite's backup API overwrites the database through its own locks and WAL, so open connections see the restored data
        await _context.Database.CloseConnectionAsync();
        using (var backup = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = backupPath, Pooling = false }.ToString()))
        {
            backup.Open();
            // The direction is reversed from CreateBackupAsync: the backup file is the source and
            // the context's connection is the destination.
            await Task.Run(() => backup.BackupDatabase((SqliteConnection)_context.Database.GetDbConnection()), ct);
        }
        
        // Reopen connection
        await _context.Database.OpenConnectionAsync(ct);
    }

    public Task<IReadOnlyList<string>> GetBackupFilesAsync(CancellationToken ct = default)
    {
        // Only *.db files in the default folder are listed, newest creation time first; the work
        // is synchronous and returned as a completed task.
        var files = System.IO.Directory.GetFiles(_backupDirectory, "*.db")
            .OrderByDescending(f => System.IO.File.GetCreationTime(f))
            .ToList();
        return Task.FromResult<IReadOnlyList<string>>(files);
    }

    /// <summary>
    /// Takes everything after the first "Data Source=" (any case), then trims spaces and trailing
    /// semicolons, so "Data Source=app.db;" yields "app.db". A null connection string or one
    /// without that key falls back to the default path.
    /// </summary>
    private string GetDatabasePath()
    {
        var connStr = _context.Database.GetConnectionString() ?? "";
        var prefix = "Data Source=";
        var idx = connStr.IndexOf(prefix, StringComparison.OrdinalIgnoreCase);
        if (idx >= 0)
        {
            return connStr[(idx + prefix.Length)..].Trim().TrimEnd(';');
        }
        return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "ProGradeFinance", "prograde_finance.db");
    }
}
