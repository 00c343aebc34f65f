/*
 * Supplies initial and regular prices for the short and long periods, plus a single price for the
 * unlimited period.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ISubscriptionPricesProvider
    {
        decimal GetInitialShortPeriodPrice();
        decimal GetShortPeriodPrice();
        decimal GetInitialLongPeriodPrice();
        decimal GetLongPeriodPrice();
        decimal GetUnlimitedPeriodPrice();
    }
}
