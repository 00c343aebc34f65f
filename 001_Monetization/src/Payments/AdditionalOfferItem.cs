/*
 * Holds one extra item of an offer: its product, offer type and price, fixed by the constructor
 * and read-only afterwards.
 */
namespace Monetization.Payments
{
    public class AdditionalOfferItem : IAdditionalOfferItem
    {
        public AdditionalOfferItem(Products product, OfferType type, decimal price)
        {
            Product = product;
            Type = type;
            Price = price;
        }

        public Products Product { get; }
        public OfferType Type { get; }
        public decimal Price { get; }
    }
}
