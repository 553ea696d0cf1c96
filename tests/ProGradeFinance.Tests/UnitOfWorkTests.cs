/*
 * Checks that changes staged through different repositories stay invisible to other scopes until
 * one SaveChangesAsync commits them all, counting each changed row.
 */
using Microsoft.Extensions.DependencyInjection;
using ProGradeFinance.Domain.Entities;
using ProGradeFinance.Domain.Interfaces;

namespace ProGradeFinance.Tests;

public class UnitOfWorkTests
{
    [Fact]
    public async Task RepositoriesCommitTogetherOnOneSave()
    {
        using var provider = TestHost.Create();
        var user = new User();
        using (var scope = provider.CreateScope())
        {
            var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWork>();
            await unitOfWork.Users.AddAsync(user);
            await unitOfWork.Currencies.AddAsync(new Currency { Code = "EUR", ExchangeRateToBase = 0.9m });
            // Read uses its own scope and context, so it sees only committed rows; the add is only
            // staged.
            Assert.Empty(await Read(provider, u => u.Users.GetAllAsync()));
            // Two rows: the user and the currency.
            Assert.Equal(2, await unitOfWork.SaveChangesAsync());
        }

        using (var scope = provider.CreateScope())
        {
            var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWork>();
            var stored = await unitOfWork.Users.GetByIdAsync(user.Id);
            var euro = Assert.Single(await unitOfWork.Currencies.FindAsync(c => c.Code == "EUR"));
            // The entity is tracked by this context, so Update just marks it modified.
            euro.ExchangeRateToBase = 0.95m;
            unitOfWork.Currencies.Update(euro);
            unitOfWork.Users.Remove(stored!);
            // The removal is not saved yet, so other scopes still see the user.
            Assert.Single(await Read(provider, u => u.Users.GetAllAsync()));
            // Two rows: one update and one delete.
            Assert.Equal(2, await unitOfWork.SaveChangesAsync());
        }

        Assert.Empty(await Read(provider, u => u.Users.GetAllAsync()));
        // A fresh read shows that the rate change was committed.
        Assert.Equal(0.95m, Assert.Single(await Read(provider, u => u.Currencies.GetAllAsync())).ExchangeRateToBase);
    }

    /// <summary>
    /// Runs a query through a unit of work from a fresh scope and disposes the scope afterwards.
    /// </summary>
    private static async Task<IReadOnlyList<T>> Read<T>(IServiceProvider provider, Func<IUnitOfWork, Task<IReadOnlyList<T>>> query)
    {
        using var scope = provider.CreateScope();
        return await query(scope.ServiceProvider.GetRequiredService<IUnitOfWork>());
    }
}
