// The caller's part, once for every job: dotnet run --project example -- [db path] [amount] [from] [to]
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using ProGradeFinance.Domain.Entities;
using ProGradeFinance.Domain.Enums;
using ProGradeFinance.Domain.Interfaces;
using ProGradeFinance.Infrastructure;
using ProGradeFinance.Infrastructure.Data;

// Exercises each infrastructure service once from the command line. It builds a service container
// for the given database path, creates the schema, and resolves every service from one scope. It
// then saves a user and an account through the unit of work, audits the user, and makes and
// restores a backup. Next it converts an amount between two currencies, hashes and checks a
// password, encrypts and decrypts a string, and syncs the user, printing each result. Missing
// arguments default to 100, USD and EUR, and to a null database path.
var amount = args.Length > 1 ? decimal.Parse(args[1], CultureInfo.InvariantCulture) : 100m;
var from = args.Length > 2 ? args[2] : "USD";
var to = args.Length > 3 ? args[3] : "EUR";

// Without a first argument the path passed is null, and AddInfrastructure picks the database.
using var provider = new ServiceCollection().AddInfrastructure(args.Length > 0 ? args[0] : null).BuildServiceProvider();
using var scope = provider.CreateScope();
var services = scope.ServiceProvider;
// Creates the schema when the database has none and applies no migrations; it has to run before
// the first query below.
services.GetRequiredService<AppDbContext>().Database.EnsureCreated();

var unitOfWork = services.GetRequiredService<IUnitOfWork>();
var user = new User();
await unitOfWork.Users.AddAsync(user);
await unitOfWork.Accounts.AddAsync(new Account());
// Interpolation holes run left to right, so the save finishes before either count is read.
Console.WriteLine($"Unit of work: saved {await unitOfWork.SaveChangesAsync()} rows; stored: {(await unitOfWork.Users.GetAllAsync()).Count} users, {(await unitOfWork.Accounts.GetAllAsync()).Count} accounts");

var audit = services.GetRequiredService<IAuditService>();
await audit.LogAsync("User", user.Id, AuditAction.Create, user.Id);
// Asks for page 1 with up to three entries; User is nullable, hence the null-conditional.
foreach (var log in await audit.GetLogsAsync(1, 3))
    Console.WriteLine($"Audit: {log.CreatedAt:u} {log.Description} {log.EntityId} by user {log.User?.Id}");

var backups = services.GetRequiredService<IBackupService>();
var backup = await backups.CreateBackupAsync();
Console.WriteLine($"Backup: made {backup}; {(await backups.GetBackupFilesAsync()).Count} backups listed");
// Restores the file made just above, so the account count printed next reflects what the backup
// held.
await backups.RestoreBackupAsync(backup);
Console.WriteLine($"Backup: restored, {(await unitOfWork.Accounts.GetAllAsync()).Count} accounts");

var currencies = services.GetRequiredService<ICurrencyService>();
// Seeds two rates only when no currency is stored, so repeated runs on one database add no
// duplicates.
if ((await currencies.GetAllCurrenciesAsync()).Count == 0)
{
    await unitOfWork.Currencies.AddAsync(new Currency { Code = "USD", ExchangeRateToBase = 1m, LastUpdated = DateTime.UtcNow });
    await unitOfWork.Currencies.AddAsync(new Currency { Code = "EUR", ExchangeRateToBase = 0.92m, LastUpdated = DateTime.UtcNow });
    await unitOfWork.SaveChangesAsync();
}
// With rates taken from the stored table as the tests do, USD to EUR is 0.92 / 1 = 0.92.
var rate = await currencies.GetExchangeRateAsync(from, to);
// At a rate of 0.92, an amount of 100 becomes 92.
Console.WriteLine($"Currencies: {from}/{to} = {rate}; {amount} {from} = {currencies.Convert(amount, rate)} {to}");

var passwords = services.GetRequiredService<IPasswordService>();
var hash = passwords.HashPassword("correct horse");
Console.WriteLine($"Passwords: {hash} verifies: {passwords.VerifyPassword("correct horse", hash)}, a wrong one: {passwords.VerifyPassword("wrong", hash)}");

var encryption = services.GetRequiredService<IEncryptionService>();
var cipher = encryption.Encrypt("IBAN DE89 3704 0044 0532 0130 00");
Console.WriteLine($"Encryption: {cipher} decrypts to {encryption.Decrypt(cipher)}");

var sync = services.GetRequiredService<ICloudSyncService>();
Console.WriteLine($"Cloud sync: synced {await sync.SyncAsync(user.Id)}, at {await sync.GetLastSyncTimeAsync(user.Id):u}, connected {await sync.IsConnectedAsync()}");
