/*
 * Builds three premium-pack offers, priced from the given subscription price provider: a
 * RegularSubscription, a LongSubscription and an unlimited Offer. The currency is read once in the
 * constructor and shared by every offer this instance creates.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public class FvdPackOffersFactory : IFvdPackOffersFactory
    {
        private readonly Currency _currency;

        public FvdPackOffersFactory(IOfferCurrencyProvider offerCurrencyProvider)
        {
            _currency = offerCurrencyProvider.GetCurrency();
        }

        public IEnumerable<IOffer> GetPremiumPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var shortSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetShortPeriodPrice(), Products.FvdPremiumPackMonthlySubscriptionWithDiscountProduct,
                PackType.PremiumPack, OfferType.RegularSubscription, _currency);
            var longSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetLongPeriodPrice(), Products.FvdPremiumPackHalfYearSubscriptionWithDiscountProduct,
                PackType.PremiumPack, OfferType.LongSubscription, _currency);
            var unlimitedPeriodOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.FvdUnlimited, PackType.PremiumPack,
                OfferType.UnlimitedSubscription, _currency);

            // All three products have cases in
            // FvdFastSpringContextualCommerceLinkGenerator.GetProductId, so each offer returned
            // here can be turned into a link there.
            return new IOffer[] { shortSubscriptionOffer, longSubscriptionOffer, unlimitedPeriodOffer };
        }
    }
}
