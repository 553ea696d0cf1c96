/*
 * Supplies exchange rates by trying three sources in order. First comes a stored history rate
 * under 24 hours old, then a live lookup from a JSON rates API that is stored as new history. Last
 * comes a cross rate from the stored Currency table. RefreshRatesAsync updates those stored
 * Currency rates from the same API, feeding that last fallback, and Convert multiplies and rounds
 * to four decimals.
 */
using Microsoft.EntityFrameworkCore;
using ProGradeFinance.Domain.Entities;
using ProGradeFinance.Domain.Interfaces;
using ProGradeFinance.Infrastructure.Data;
using System.Net.Http.Json;
using System.Text.Json;

namespace ProGradeFinance.Infrastructure.Services;

public class CurrencyApiService : ICurrencyService
{
    private readonly HttpClient _httpClient;
    private readonly AppDbContext _context;
    /// <summary>
    /// Read once when the type is first used; the currency code is appended directly, so the base
    /// URL must end where a code can follow, such as with a slash.
    /// </summary>
    private static readonly string ApiBaseUrl = Environment.GetEnvironmentVariable("CURRENCY_API_URL") ?? "https://api.exchangerate-api.com/v4/latest/";

    public CurrencyApiService(HttpClient httpClient, AppDbContext context)
    {
        _httpClient = httpClient;
        _context = context;
    }

    public async Task<decimal> GetExchangeRateAsync(string fromCurrency, string toCurrency, CancellationToken ct = default)
    {
        if (fromCurrency == toCurrency)
            return 1m;

        // Check local history first
        var localRate = await _context.ExchangeRateHistories
            .Where(r => r.FromCurrency == fromCurrency && r.ToCurrency == toCurrency && r.Date >= DateTime.UtcNow.AddHours(-24))
            .OrderByDescending(r => r.Date)
            .FirstOrDefaultAsync(ct);

        if (localRate != null)
            return localRate.Rate;

        // Fetch from API
        try
        {
            // The response must hold a "rates" object keyed by currency code, for example
            // {"rates":{"EUR":0.9}} when asking for USD.
            var response = await _httpClient.GetStringAsync(ApiBaseUrl + fromCurrency, ct);
            using var json = JsonDocument.Parse(response);
            if (json.RootElement.TryGetProperty("rates", out var rates))
            {
                if (rates.TryGetProperty(toCurrency, out var rate))
                {
                    var rateValue = rate.GetDecimal();
                    // Save to history
                    await _context.ExchangeRateHistories.AddAsync(new ExchangeRateHistory
                    {
                        FromCurrency = fromCurrency,
                        ToCurrency = toCurrency,
                        Rate = rateValue,
                        Date = DateTime.UtcNow
                    }, ct);
                    await _context.SaveChangesAsync(ct);
                    return rateValue;
                }
            }
            // Thrown so that a missing rate takes the same fallback path as network or parse
            // failures.
            throw new KeyNotFoundException($"The exchange-rate API has no {fromCurrency} to {toCurrency} rate.");
        }
        catch
        {
            // Fallback to stored Currency entity rate
            var fromEntity = await _context.Currencies.FirstOrDefaultAsync(c => c.Code == fromCurrency, ct);
            var toEntity = await _context.Currencies.FirstOrDefaultAsync(c => c.Code == toCurrency, ct);
            if (fromEntity != null && toEntity != null && fromEntity.ExchangeRateToBase > 0)
                return toEntity.ExchangeRateToBase / fromEntity.ExchangeRateToBase;
            // If either currency is missing or the from rate is not positive, the original
            // exception reaches the caller.
            throw;
        }
    }

    public async Task RefreshRatesAsync(string baseCurrency, CancellationToken ct = default)
    {
        try
        {
            var response = await _httpClient.GetStringAsync(ApiBaseUrl + baseCurrency, ct);
            using var json = JsonDocument.Parse(response);
            if (!json.RootElement.TryGetProperty("rates", out var rates))
                return;

            // Only currencies whose code appears in the response are updated; the rest keep their
            // rate and LastUpdated. Any failure, including a response with no "rates" object,
            // leaves stored rates unchanged.
            var currencies = await _context.Currencies.ToListAsync(ct);
            foreach (var currency in currencies)
            {
                if (rates.TryGetProperty(currency.Code, out var rate))
                {
                    currency.ExchangeRateToBase = rate.GetDecimal();
                    currency.LastUpdated = DateTime.UtcNow;
                }
            }
            await _context.SaveChangesAsync(ct);
        }
        catch
        {
            // Keep existing rates on failure
        }
    }

    public async Task<IReadOnlyList<Currency>> GetAllCurrenciesAsync(CancellationToken ct = default)
    {
        return await _context.Currencies.AsNoTracking().OrderBy(c => c.Code).ToListAsync(ct);
    }

    public decimal Convert(decimal amount, decimal exchangeRate)
    {
        // Math.Round rounds midpoints to even: 10 at rate 1.23456 gives 12.3456, and 12.34565
        // would become 12.3456.
        return Math.Round(amount * exchangeRate, 4);
    }
}
