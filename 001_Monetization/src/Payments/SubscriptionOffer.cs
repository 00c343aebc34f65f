namespace Monetization.Payments
{
    /// <summary>
    /// An offer whose first period costs Price and every later period RecurrentPrice.
    /// </summary>
    public class SubscriptionOffer : Offer
    {
        public SubscriptionOffer(decimal price, Products product, PackType pack, OfferType type, Currency currency,
            IAdvancedSubscription advancedSubscription = null, decimal crossedOutSubscriptionOfferPrice = 0,
            decimal recurrentSubscriptionOfferPrice = 0)
            : base(price, product, pack, type, currency, advancedSubscription, crossedOutSubscriptionOfferPrice)
        {
            RecurrentPrice = recurrentSubscriptionOfferPrice;
        }

        public decimal RecurrentPrice { get; }
    }
}
