/*
 * Currency code with its rate against the base currency and update time.
 */
namespace ProGradeFinance.Domain.Entities;

public class Currency
{
    public Guid Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public decimal ExchangeRateToBase { get; set; }
    public DateTime LastUpdated { get; set; }
}
