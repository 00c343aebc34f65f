/*
 * Describes one extra item of an offer: product, offer type and price.
 */
namespace Monetization.Payments
{
    public interface IAdditionalOfferItem
    {
        Products Product { get; }
        OfferType Type { get; }
        decimal Price { get; }
    }
}
