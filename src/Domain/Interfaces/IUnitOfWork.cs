/*
 * Groups one repository per entity type behind a single SaveChangesAsync, so changes staged
 * through several repositories are committed together. The tests show a user and a currency added
 * through two repositories counted as 2 by one save, and neither visible from another scope before
 * it.
 */
using ProGradeFinance.Domain.Entities;

namespace ProGradeFinance.Domain.Interfaces;

public interface IUnitOfWork : IDisposable
{
    IRepository<User> Users { get; }
    IRepository<Account> Accounts { get; }
    IRepository<Category> Categories { get; }
    IRepository<Transaction> Transactions { get; }
    IRepository<RecurringTransaction> RecurringTransactions { get; }
    IRepository<Budget> Budgets { get; }
    IRepository<OverallMonthlyBudget> OverallMonthlyBudgets { get; }
    IRepository<Loan> Loans { get; }
    IRepository<LoanPayment> LoanPayments { get; }
    IRepository<Currency> Currencies { get; }
    IRepository<ExchangeRateHistory> ExchangeRateHistories { get; }
    IRepository<AuditLog> AuditLogs { get; }
    IRepository<Payee> Payees { get; }
    IRepository<Tag> Tags { get; }
    IRepository<Project> Projects { get; }
    IRepository<BalanceSnapshot> BalanceSnapshots { get; }
    IRepository<TransactionTemplate> TransactionTemplates { get; }
    /// <summary>
    /// Returns the number of rows written by this save.
    /// </summary>
    Task<int> SaveChangesAsync(CancellationToken ct = default);
}
