/*
 * Gives separate prices for a subscription's first period and its later periods.
 */
namespace Monetization.Payments
{
    public interface IAdvancedSubscription
    {
        decimal FirstPeriodPrice { get; }
        decimal NextPeriodPrice { get; }
    }
}
