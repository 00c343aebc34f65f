/*
 * Describes one sale offer: what is sold, in which pack, type and currency, its price and
 * crossed-out price, and its extra items.
 */
using System.Collections.Generic;

namespace Monetization.Payments
{
    public interface IOffer
    {
        Products Product { get; }
        PackType Pack { get; }
        OfferType Type { get; }
        Currency Currency { get; }
        decimal Price { get; }
        decimal CrossedOutPrice { get; }
        IEnumerable<IAdditionalOfferItem> AdditionalOfferItems { get; }
        /// <summary>
        /// The price with every additional item added.
        /// </summary>
        decimal TotalPrice { get; }
    }
}
