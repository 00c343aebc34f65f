/*
 * Supplies the two prices of a pack: one year and unlimited.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IPackTwoPricesProvider
    {
        decimal GetOneYearPrice();
        decimal GetUnlimitedPrice();
    }
}
