/*
 * Supplies the initial price and the regular price of a trial period.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ITrialPricesProvider
    {
        decimal GetInitialTrialPeriodPrice();
        decimal GetTrialPeriodPrice();
    }
}
