/*
 * Chooses whether an offer's price view shows two prices or three.
 */
namespace Monetization.ViewModels
{
    public enum OfferPricesViewType
    {
        TwoPrices,
        ThreePrices
    }
}
