/*
 * Builds sale offers for each pack, and each method takes the price provider that prices it. The
 * sequence-returning methods can list several offers for one pack, while the exit, super sale and
 * discount methods return a single IOffer.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public interface IPackOffersFactory
    {
        /// <summary>
        /// Regular packs are priced by an ISubscriptionPricesProvider and yield a sequence rather
        /// than one offer.
        /// </summary>
        IEnumerable<IOffer> GetWebPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetGoldPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetMp3PackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetSubtitlesPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetSuperSpeedPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetRemoveBrandingPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetMegaPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetMegaPackEverywhereOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        /// <summary>
        /// The exit offer and the super sale each yield one offer, priced by an
        /// IUnlimitedPriceProvider.
        /// </summary>
        IOffer GetPackThroughExitOffer(IUnlimitedPriceProvider exitOfferPriceProvider);
        IOffer GetSuperSalePackOffer(IUnlimitedPriceProvider superSalePriceProvider);

        /// <summary>
        /// The discount variants return one IOffer each, even where the name says Offers, and are
        /// priced by an IDiscountPriceProvider.
        /// </summary>
        IOffer GetDiscountWebPackOffer(IDiscountPriceProvider discountPriceProvider);
        IOffer GetDiscountGoldPackOffers(IDiscountPriceProvider discountPriceProvider);
        IOffer GetDiscountMp3PackOffers(IDiscountPriceProvider discountPriceProvider);
        IOffer GetDiscountSubtitlesPackOffers(IDiscountPriceProvider discountPriceProvider);
        IOffer GetDiscountSuperSpeedPackOffers(IDiscountPriceProvider discountPriceProvider);
        IOffer GetDiscountRemoveBrandingPackOffers(IDiscountPriceProvider discountPriceProvider);
    }
}
