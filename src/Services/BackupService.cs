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
        var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
        var fileName = $"ProGradeFinance_Backup_{timestamp}.db";
        var backupPath = destinationPath ?? System.IO.Path.Combine(_backupDirectory, fileName);

        var dbPath = GetDatabasePath();
        if (string.IsNullOrEmpty(dbPath) || !System.IO.File.Exists(dbPath))
        {
            throw new InvalidOperationException("Database file not found.");
        }

        await _context.Database.EnsureCreatedAsync(ct);
        // Closing the pooled connections checkpoints the WAL into the file that is copied.
        SqliteConnection.ClearAllPools();
        await Task.Run(() => System.IO.File.Copy(dbPath, backupPath, overwrite: true), ct);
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

        // Close the context's connection and the pooled ones, so that no stale WAL is replayed over the restored file
        await _context.Database.CloseConnectionAsync();
        SqliteConnection.ClearAllPools();
        
        await Task.Run(() => System.IO.File.Copy(backupPath, dbPath, overwrite: true), ct);
        
        // Reopen connection
        await _context.Database.OpenConnectionAsync(ct);
    }

    public Task<IReadOnlyList<string>> GetBackupFilesAsync(CancellationToken ct = default)
    {
        var files = System.IO.Directory.GetFiles(_backupDirectory, "*.db")
            .OrderByDescending(f => System.IO.File.GetCreationTime(f))
            .ToList();
        return Task.FromResult<IReadOnlyList<string>>(files);
    }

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
