/*
 * Logs three entries for a saved user, then checks three things. Pages come newest first with the
 * User navigation filled. An entry without a description gets action then entity type. Filtering
 * by entity returns only that entity's entries.
 */
using Microsoft.Extensions.DependencyInjection;
using ProGradeFinance.Domain.Entities;
using ProGradeFinance.Domain.Enums;
using ProGradeFinance.Domain.Interfaces;

namespace ProGradeFinance.Tests;

public class AuditServiceTests
{
    [Fact]
    public async Task LogsArePagedNewestFirstWithTheirUser()
    {
        using var provider = TestHost.Create();
        using var scope = provider.CreateScope();
        var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWork>();
        var user = new User();
        await unitOfWork.Users.AddAsync(user);
        // The user is saved first, so every audit row's UserId refers to a stored user.
        await unitOfWork.SaveChangesAsync();
        var audit = scope.ServiceProvider.GetRequiredService<IAuditService>();
        var account = Guid.NewGuid();
        await audit.LogAsync("Account", account, AuditAction.Create, user.Id);
        await audit.LogAsync("Budget", Guid.NewGuid(), AuditAction.Create, user.Id);
        await audit.LogAsync("Account", account, AuditAction.Update, user.Id, "{}", "{}", "renamed");

        var firstPage = await audit.GetLogsAsync(1, 2);
        // The third entry has its own description; the second has none and reads "Create Budget".
        Assert.Equal(["renamed", "Create Budget"], firstPage.Select(l => l.Description));
        Assert.Equal(user.Id, firstPage[0].User!.Id);
        // Page 2 of size 2 holds only the remaining, oldest entry.
        Assert.Equal("Create Account", Assert.Single(await audit.GetLogsAsync(2, 2)).Description);
        var forAccount = await audit.GetLogsForEntityAsync("Account", account);
        // Only the two Account entries come back, newest first.
        Assert.Equal([AuditAction.Update, AuditAction.Create], forAccount.Select(l => l.Action));
    }
}
