/*
 * Builds a service container per test, on its own database file inside one temporary folder per
 * run, with the schema already created. Test parallelization is turned off for the assembly.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using ProGradeFinance.Infrastructure;
using ProGradeFinance.Infrastructure.Data;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProGradeFinance.Tests;

internal static class TestHost
{
    /// <summary>
    /// A new Guid per run keeps runs from sharing or overwriting each other's files.
    /// </summary>
    private static readonly string _root = Path.Combine(Path.GetTempPath(), "ProGradeFinance.Tests", Guid.NewGuid().ToString());

    // LocalApplicationData (keystore, backups) is $XDG_DATA_HOME: keep the whole run off the home folder.
    [ModuleInitializer]
    internal static void Initialize()
    {
        // Runs before any test, so the folder exists before the first database is opened.
        Directory.CreateDirectory(_root);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _root);
    }

    public static ServiceProvider Create(Action<IServiceCollection>? configure = null)
    {
        // A new file on each call means tests share no data.
        var services = new ServiceCollection().AddInfrastructure(Path.Combine(_root, $"{Guid.NewGuid()}.db"));
        // Runs after AddInfrastructure, so its registrations take precedence over earlier ones for
        // the same service.
        configure?.Invoke(services);
        var provider = services.BuildServiceProvider();
        using var scope = provider.CreateScope();
        // Creates the schema once, so callers can query straight away.
        scope.ServiceProvider.GetRequiredService<AppDbContext>().Database.EnsureCreated();
        return provider;
    }
}
