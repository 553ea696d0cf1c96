/*
 * Registers the infrastructure layer in a service collection. It adds one SQLite-backed
 * AppDbContext per scope and, in the same scope, the services that read and write through it.
 * Key-holding and stateless helpers are singletons, and the currency service is a typed HTTP
 * client. BackupService later reads the database path set here back out of the context's
 * connection string.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ProGradeFinance.Domain.Interfaces;
using ProGradeFinance.Infrastructure.Data;
using ProGradeFinance.Infrastructure.Repositories;
using ProGradeFinance.Infrastructure.Services;

namespace ProGradeFinance.Infrastructure;

public static class DependencyInjection
{
    public static IServiceCollection AddInfrastructure(this IServiceCollection services, string? dbPath = null)
    {
        // Without dbPath, the database file sits in a ProGradeFinance folder under the current
        // user's local application data.
        var databasePath = dbPath ?? System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "ProGradeFinance", "prograde_finance.db");

        // SQLite creates a missing database file but not its folders, so the parent directory must
        // exist before the first connection opens.
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(databasePath)!);

        services.AddDbContext<AppDbContext>(options =>
        {
            options.UseSqlite($"Data Source={databasePath}");
        }, ServiceLifetime.Scoped);

        services.AddScoped<IUnitOfWork, UnitOfWork>();
        // Singletons are built once per provider. So EncryptionService loads or creates its key
        // file once, and CloudSyncService's last sync time is shared by all callers.
        services.AddSingleton<IEncryptionService, EncryptionService>();
        services.AddSingleton<IPasswordService, PasswordService>();
        services.AddScoped<IAuditService, AuditService>();
        services.AddScoped<IBackupService, BackupService>();
        services.AddScoped<IExportService, ExportService>();
        services.AddSingleton<ICloudSyncService, CloudSyncService>();
        services.AddHttpClient<ICurrencyService, CurrencyApiService>();

        return services;
    }
}
