/*
 * Tests the HTTP-backed currency service against a handler that answers every request with one
 * status and body. The tests check that a fetched rate is reused for the day, that stored rates
 * are the fallback when the API fails, and that a refresh updates only the codes the API names.
 * They also check that Convert rounds to four places.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using ProGradeFinance.Domain.Entities;
using ProGradeFinance.Domain.Interfaces;
using ProGradeFinance.Infrastructure.Services;

namespace ProGradeFinance.Tests;

public class CurrencyApiServiceTests
{
    [Fact]
    public async Task ApiRateIsKeptInTheHistoryForTheDay()
    {
        var api = new ApiHandler(HttpStatusCode.OK, """{"rates": {"EUR": 0.92}}""");
        using var provider = await CreateAsync(api);
        using var scope = provider.CreateScope();
        var currencies = scope.ServiceProvider.GetRequiredService<ICurrencyService>();
        // The first lookup fetches the rate from the API.
        Assert.Equal(0.92m, await currencies.GetExchangeRateAsync("USD", "EUR"));
        // The second lookup for the same pair makes no new request, as the single recorded path
        // shows.
        Assert.Equal(0.92m, await currencies.GetExchangeRateAsync("USD", "EUR"));
        Assert.Equal(["/v4/latest/USD"], api.Paths);
    }

    [Fact]
    public async Task FailedApiFallsBackToStoredRates()
    {
        var api = new ApiHandler(HttpStatusCode.InternalServerError, "");
        using var provider = await CreateAsync(api, new Currency { Code = "USD", ExchangeRateToBase = 1m }, new Currency { Code = "EUR", ExchangeRateToBase = 0.5m });
        using var scope = provider.CreateScope();
        var currencies = scope.ServiceProvider.GetRequiredService<ICurrencyService>();
        // The API fails, so stored rates are used: 0.5 / 1 = 0.5.
        Assert.Equal(0.5m, await currencies.GetExchangeRateAsync("USD", "EUR"));
        // The reverse pair gives 1 / 0.5 = 2.
        Assert.Equal(2m, await currencies.GetExchangeRateAsync("EUR", "USD"));
        Assert.Equal(1m, await currencies.GetExchangeRateAsync("EUR", "EUR"));
        // GBP is neither stored nor available from the API, so the request error reaches the
        // caller.
        await Assert.ThrowsAsync<HttpRequestException>(() => currencies.GetExchangeRateAsync("USD", "GBP"));
        // Four lookups produce three requests, so one of them never reaches the API.
        Assert.Equal(3, api.Paths.Count);
    }

    [Fact]
    public async Task RefreshUpdatesTheCurrenciesTheApiNames()
    {
        var api = new ApiHandler(HttpStatusCode.OK, """{"rates": {"USD": 1, "EUR": 0.92}}""");
        using var provider = await CreateAsync(api, new Currency { Code = "USD", ExchangeRateToBase = 1m }, new Currency { Code = "XAU", ExchangeRateToBase = 3m },
            new Currency { Code = "EUR", ExchangeRateToBase = 0.5m });
        using var scope = provider.CreateScope();
        var currencies = scope.ServiceProvider.GetRequiredService<ICurrencyService>();
        // The API names USD and EUR but not XAU.
        await currencies.RefreshRatesAsync("USD");

        var stored = await currencies.GetAllCurrenciesAsync();
        // Results come back ordered by code.
        Assert.Equal(["EUR", "USD", "XAU"], stored.Select(c => c.Code));
        // EUR takes the API's 0.92, USD stays 1, and XAU keeps its stored 3.
        Assert.Equal([0.92m, 1m, 3m], stored.Select(c => c.ExchangeRateToBase));
        Assert.True(stored[0].LastUpdated > DateTime.UtcNow.AddMinutes(-1));
        // XAU was not refreshed, so its LastUpdated keeps its default value.
        Assert.Equal(default, stored[2].LastUpdated);
        Assert.Equal(1.2346m, currencies.Convert(10m, 0.123456m));
        // The response has no XAU rate, so the stored 3 / 1 = 3 is used.
        Assert.Equal(3m, await currencies.GetExchangeRateAsync("USD", "XAU"));
    }

    private static async Task<ServiceProvider> CreateAsync(ApiHandler api, params Currency[] stored)
    {
        // Registered after AddInfrastructure, so this typed client is the one the container
        // resolves for the interface. Its primary handler is replaced, so no real network call is
        // made.
        var provider = TestHost.Create(services => services.AddHttpClient<ICurrencyService, CurrencyApiService>()
            .ConfigurePrimaryHttpMessageHandler(() => api));
        using var scope = provider.CreateScope();
        var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWork>();
        foreach (var currency in stored)
            await unitOfWork.Currencies.AddAsync(currency);
        // One save stores all seeded currencies before any test uses the provider.
        await unitOfWork.SaveChangesAsync();
        return provider;
    }

    // Answers every request with one status and body, and records the paths asked for.
    private sealed class ApiHandler(HttpStatusCode status, string body) : HttpMessageHandler
    {
        public List<string> Paths { get; } = [];

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            // Records only the path, without host or query.
            Paths.Add(request.RequestUri!.AbsolutePath);
            // Builds a new response for each call, since a response is disposed after use.
            return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body) });
        }
    }
}
