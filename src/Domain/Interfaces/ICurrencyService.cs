/*
 * Gives rates between currency codes, refreshes stored rates against a base and converts amounts.
 * The tests expect Convert to round to four places: 10 × 0.123456 = 1.2346.
 */
using ProGradeFinance.Domain.Entities;

namespace ProGradeFinance.Domain.Interfaces;

public interface ICurrencyService
{
    Task<decimal> GetExchangeRateAsync(string fromCurrency, string toCurrency, CancellationToken ct = default);
    Task RefreshRatesAsync(string baseCurrency, CancellationToken ct = default);
    Task<IReadOnlyList<Currency>> GetAllCurrenciesAsync(CancellationToken ct = default);
    decimal Convert(decimal amount, decimal exchangeRate);
}
