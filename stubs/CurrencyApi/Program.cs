// Stand-in for the exchange-rate web API that CurrencyApiService calls (CURRENCY_API_URL points at it).
// GET /v4/latest/{code} answers {"rates": {...}} for that base, worked out from rates.json, a table of
// rates against one currency: rate of X against the base = table[X] / table[base]. An unknown base is 404.
using System.Text.Json;

var table = JsonSerializer.Deserialize<Dictionary<string, decimal>>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "rates.json")))!;
var app = WebApplication.CreateBuilder(args).Build();

app.MapGet("/v4/latest/{code}", (string code) => table.TryGetValue(code, out var baseRate)
    ? Results.Ok(new { @base = code, rates = table.ToDictionary(r => r.Key, r => Math.Round(r.Value / baseRate, 6)) })
    : Results.NotFound());

app.Run();
