/*
 * Supplies crossed-out prices for the short, long and unlimited subscription periods.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ICrossedOutSubscriptionPricesProvider
    {
        decimal GetCrossedOutShortPeriodPrice();
        decimal GetCrossedOutLongPeriodPrice();
        decimal GetCrossedOutUnlimitedPeriodPrice();
    }
}
