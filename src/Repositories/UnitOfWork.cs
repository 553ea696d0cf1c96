/*
 * Groups one repository per entity type over a single shared AppDbContext, so changes staged
 * through any of them are written together by one SaveChangesAsync call. The constructor builds
 * every repository from the same context instance. Callers add or modify entities through the
 * repositories and then commit through SaveChangesAsync. Disposing the unit of work disposes that
 * shared context.
 */
using Microsoft.EntityFrameworkCore;
using ProGradeFinance.Domain.Entities;
using ProGradeFinance.Domain.Interfaces;
using ProGradeFinance.Infrastructure.Data;

namespace ProGradeFinance.Infrastructure.Repositories;

public class UnitOfWork : IUnitOfWork
{
    /// <summary>
    /// The one context shared by every repository. This class owns it and disposes it.
    /// </summary>
    private readonly AppDbContext _context;
    private bool _disposed;

    public UnitOfWork(AppDbContext context)
    {
        _context = context;
        // Each repository gets the same context instance, so they all share one change tracker and
        // are saved together.
        Users = new GenericRepository<User>(context);
        Accounts = new GenericRepository<Account>(context);
        Categories = new GenericRepository<Category>(context);
        Transactions = new GenericRepository<Transaction>(context);
        RecurringTransactions = new GenericRepository<RecurringTransaction>(context);
        Budgets = new GenericRepository<Budget>(context);
        OverallMonthlyBudgets = new GenericRepository<OverallMonthlyBudget>(context);
        Loans = new GenericRepository<Loan>(context);
        LoanPayments = new GenericRepository<LoanPayment>(context);
        Currencies = new GenericRepository<Currency>(context);
        ExchangeRateHistories = new GenericRepository<ExchangeRateHistory>(context);
        AuditLogs = new GenericRepository<AuditLog>(context);
        Payees = new GenericRepository<Payee>(context);
        Tags = new GenericRepository<Tag>(context);
        Projects = new GenericRepository<Project>(context);
        BalanceSnapshots = new GenericRepository<BalanceSnapshot>(context);
        TransactionTemplates = new GenericRepository<TransactionTemplate>(context);
    }

    public IRepository<User> Users { get; }
    public IRepository<Account> Accounts { get; }
    public IRepository<Category> Categories { get; }
    public IRepository<Transaction> Transactions { get; }
    public IRepository<RecurringTransaction> RecurringTransactions { get; }
    public IRepository<Budget> Budgets { get; }
    public IRepository<OverallMonthlyBudget> OverallMonthlyBudgets { get; }
    public IRepository<Loan> Loans { get; }
    public IRepository<LoanPayment> LoanPayments { get; }
    public IRepository<Currency> Currencies { get; }
    public IRepository<ExchangeRateHistory> ExchangeRateHistories { get; }
    public IRepository<AuditLog> AuditLogs { get; }
    public IRepository<Payee> Payees { get; }
    public IRepository<Tag> Tags { get; }
    public IRepository<Project> Projects { get; }
    public IRepository<BalanceSnapshot> BalanceSnapshots { get; }
    public IRepository<TransactionTemplate> TransactionTemplates { get; }
    /// <summary>
    /// Exposes the shared context directly. Anything done through it is tracked alongside the
    /// repositories' changes.
    /// </summary>
    public AppDbContext Context => _context;

    /// <summary>
    /// Returns the number of state entries EF Core wrote. One call persists the pending changes
    /// from all repositories at once.
    /// </summary>
    public async Task<int> SaveChangesAsync(CancellationToken ct = default)
        => await _context.SaveChangesAsync(ct);

    protected virtual void Dispose(bool disposing)
    {
        // The context is disposed only on the managed path. _disposed is set either way, so later
        // calls do nothing.
        if (!_disposed && disposing)
            _context.Dispose();
        _disposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
