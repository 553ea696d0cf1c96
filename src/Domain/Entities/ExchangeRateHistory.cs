/*
 * One stored rate from one currency code to another on a date.
 */
namespace ProGradeFinance.Domain.Entities;

public class ExchangeRateHistory
{
    public Guid Id { get; set; }
    public string FromCurrency { get; set; } = string.Empty;
    public string ToCurrency { get; set; } = string.Empty;
    public decimal Rate { get; set; }
    public DateTime Date { get; set; }
}
