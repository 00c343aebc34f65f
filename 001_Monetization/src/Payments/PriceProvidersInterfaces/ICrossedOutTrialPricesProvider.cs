/*
 * Supplies the crossed-out price for the trial period.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface ICrossedOutTrialPricesProvider
    {
        decimal GetCrossedOutTrialPeriodPrice();
    }
}
