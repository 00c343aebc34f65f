/*
 * Holds an immutable offer: its price, product, pack, offer type, currency, an optional advanced
 * subscription, a crossed-out price and extra items. TotalPrice adds the prices of the extra items
 * to Price.
 */
using System.Collections.Generic;
using System.Linq;

namespace Monetization.Payments
{
    public class Offer : IOffer
    {
        public Offer(decimal price, Products product, PackType pack, OfferType type, Currency currency,
            IAdvancedSubscription advancedSubscription = null, decimal crossedOutOfferPrice = 0,
            IAdditionalOfferItem[] additionalOfferItems = null)
        {
            Price = price;
            Product = product;
            Pack = pack;
            Type = type;
            Currency = currency;
            AdvancedSubscription = advancedSubscription;
            CrossedOutPrice = crossedOutOfferPrice;
            // A null item list becomes an empty array, so AdditionalOfferItems is never null and
            // TotalPrice can always sum it.
            AdditionalOfferItems = additionalOfferItems ?? new IAdditionalOfferItem[0];
        }

        public Products Product { get; }
        public PackType Pack { get; }
        public OfferType Type { get; }
        public Currency Currency { get; }
        public decimal Price { get; }
        public decimal CrossedOutPrice { get; }
        public IAdvancedSubscription AdvancedSubscription { get; }
        public IEnumerable<IAdditionalOfferItem> AdditionalOfferItems { get; }
        /// <summary>
        /// Recomputed on each read. For example, a Price of 10 with items priced 2 and 3 gives 15,
        /// and with no items the result equals Price.
        /// </summary>
        public decimal TotalPrice => Price + AdditionalOfferItems.Sum(item => item.Price);
    }
}
