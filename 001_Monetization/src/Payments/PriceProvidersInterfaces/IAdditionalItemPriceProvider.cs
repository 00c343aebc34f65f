/*
 * Supplies the price of one additional offer item as a decimal.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IAdditionalItemPriceProvider
    {
        decimal GetAdditionalItemPrice();
    }
}
