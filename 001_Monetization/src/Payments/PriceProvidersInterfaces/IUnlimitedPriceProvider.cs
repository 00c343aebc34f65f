/*
 * Supplies a single unlimited price as a decimal value.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IUnlimitedPriceProvider
    {
        decimal GetUnlimitedPrice();
    }
}
