/*
 * Entity Framework Core context with one set per entity, built from options the container
 * supplies. Repositories reach the same sets through Set<T>().
 */
using Microsoft.EntityFrameworkCore;
using ProGradeFinance.Domain.Entities;

namespace ProGradeFinance.Infrastructure.Data;

/// <summary>
/// Each set property calls Set&lt;T&gt;(), so it needs no setter and returns the context's own set
/// for that type.
/// </summary>
public class AppDbContext : DbContext
{
    /// <summary>
    /// The options carry the database provider and connection; they are configured where the
    /// context is registered.
    /// </summary>
    public AppDbContext(DbContextOptions<AppDbContext> options) : base(options)
    {
    }

    public DbSet<User> Users => Set<User>();
    public DbSet<Account> Accounts => Set<Account>();
    public DbSet<Category> Categories => Set<Category>();
    public DbSet<Transaction> Transactions => Set<Transaction>();
    public DbSet<RecurringTransaction> RecurringTransactions => Set<RecurringTransaction>();
    public DbSet<Budget> Budgets => Set<Budget>();
    public DbSet<OverallMonthlyBudget> OverallMonthlyBudgets => Set<OverallMonthlyBudget>();
    public DbSet<Loan> Loans => Set<Loan>();
    public DbSet<LoanPayment> LoanPayments => Set<LoanPayment>();
    public DbSet<Currency> Currencies => Set<Currency>();
    public DbSet<ExchangeRateHistory> ExchangeRateHistories => Set<ExchangeRateHistory>();
    public DbSet<AuditLog> AuditLogs => Set<AuditLog>();
    public DbSet<Payee> Payees => Set<Payee>();
    public DbSet<Tag> Tags => Set<Tag>();
    public DbSet<Project> Projects => Set<Project>();
    public DbSet<BalanceSnapshot> BalanceSnapshots => Set<BalanceSnapshot>();
    public DbSet<TransactionTemplate> TransactionTemplates => Set<TransactionTemplate>();
}
