/*
 * Builds offer lists for each pack type from one price provider object, which each method casts to
 * the narrower price interfaces it needs. Most list methods return three offers in a fixed order:
 * a short subscription, then a trial or long subscription, then an unlimited Offer that carries
 * the three add-on items from GetAdditionalItems. The single-offer methods build one unlimited
 * Offer from an unlimited or discount price provider, with a crossed-out price of 0. The currency
 * is read once in the constructor and shared by all offers. A provider missing any interface a
 * method casts to makes that method throw InvalidCastException.
 */
namespace Monetization.Payments
{
    public class PackOffersFactoryWithTrial : IPackOffersFactory
    {
        /// <summary>
        /// Fixed for the life of the instance; a currency change in the provider after construction
        /// does not reach new offers.
        /// </summary>
        private readonly Currency _currency;

        public PackOffersFactoryWithTrial(IOfferCurrencyProvider offerCurrencyProvider)
        {
            // Reading the currency here means a failure in the currency provider surfaces when the
            // factory is created, not when offers are requested.
            _currency = offerCurrencyProvider.GetCurrency();
        }

        /// <summary>
        /// The one provider argument must implement ISubscriptionPricesProvider,
        /// ICrossedOutSubscriptionPricesProvider, ICrossedOutTrialPricesProvider,
        /// ITrialPricesProvider and IAdditionalItemPriceProvider. The gold, mp3, subtitles,
        /// super-speed and remove-branding methods have the same requirement.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetWebPackOffers(Monetization.Payments.PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            // The casts are explicit, so a provider lacking an interface fails here with
            // InvalidCastException. A null provider passes the casts and fails at the first price
            // call instead.
            var crossedOutSubscriptionPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;
            // One object is cast three ways, so the trial and crossed-out prices come from the
            // same provider instance that supplies the regular subscription prices.
            var crossedOutTrialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutTrialPricesProvider) subscriptionPricesProvider;
            var trialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ITrialPricesProvider) subscriptionPricesProvider;
            // The SubscriptionOffer arguments, in order, are the first-period price, product, pack
            // type, offer type, currency, a null, the crossed-out price and the regular period
            // price. For example, the short offer takes GetInitialShortPeriodPrice first and
            // GetShortPeriodPrice last.
            var shortSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.WebPackShortPeriod, PackType.WebPack, OfferType.ShortSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());
            // The trial offer takes both its first and regular prices from ITrialPricesProvider
            // and its crossed-out price from ICrossedOutTrialPricesProvider, and none from the
            // subscription getters.
            var trialOffer = new SubscriptionOffer(
                trialPricesProvider.GetInitialTrialPeriodPrice(), Products.WebPackTrial, PackType.WebPack, OfferType.TrialSubscription, _currency, null,
                crossedOutTrialPricesProvider.GetCrossedOutTrialPeriodPrice(), trialPricesProvider.GetTrialPeriodPrice());
            // This cast runs after the short and trial offers are built, so their price getters
            // have already been called by the time it can throw.
            var additionalOfferItems = GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) subscriptionPricesProvider);
            // Offer differs from SubscriptionOffer in taking add-on items as its last argument
            // instead of a regular period price; a fresh three-item array is passed here.
            var unlimitedPeriodOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.WebPackUnlimitedPeriod, PackType.WebPack, OfferType.UnlimitedSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(), additionalOfferItems);

            // The order is short, trial, unlimited, so callers that rely on position find the
            // unlimited offer last.
            return new IOffer[]{shortSubscriptionOffer, trialOffer, unlimitedPeriodOffer};
        }

        /// <summary>
        /// Same shape as GetWebPackOffers, with GoldPack products and pack type.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetGoldPackOffers(Monetization.Payments.PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;
            var crossedOutTrialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutTrialPricesProvider) subscriptionPricesProvider;
            var trialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ITrialPricesProvider) subscriptionPricesProvider;

            var shortSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.GoldPackShortPeriod, PackType.GoldPack, OfferType.ShortSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());

            var trialOffer = new SubscriptionOffer(
                trialPricesProvider.GetInitialTrialPeriodPrice(), Products.GoldPackTrial, PackType.GoldPack, OfferType.TrialSubscription, _currency, null,
                crossedOutTrialPricesProvider.GetCrossedOutTrialPeriodPrice(), trialPricesProvider.GetTrialPeriodPrice());
            // Each unlimited offer gets its own add-on array from GetAdditionalItems, so offers
            // never share an array instance.
            var additionalOfferItems = GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) subscriptionPricesProvider);
            var unlimitedPeriodOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.GoldPackUnlimitedPeriod, PackType.GoldPack, OfferType.UnlimitedSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(), additionalOfferItems);
            
            // Same order as the web pack: short, trial, unlimited.
            return new IOffer[]{shortSubscriptionOffer, trialOffer, unlimitedPeriodOffer};
        }

        /// <summary>
        /// Unlike the trial-based packs, this returns short, long and unlimited offers and never
        /// casts to the trial interfaces. The provider therefore needs only the subscription,
        /// crossed-out subscription and add-on price interfaces.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetMegaPackOffers(Monetization.Payments.PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;
            // The short MegaPack offer is typed RegularSubscription, not ShortSubscription as in
            // the other packs, while the long one is LongSubscription.
            var shortSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.MegaPackShortPeriod, PackType.MegaPack, OfferType.RegularSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());
            // The long offer takes GetInitialLongPeriodPrice first, GetCrossedOutLongPeriodPrice
            // as its crossed-out price and GetLongPeriodPrice as its regular price, mirroring the
            // short offer.
            var longSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.MegaPackLongPeriod, PackType.MegaPack, OfferType.LongSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(), subscriptionPricesProvider.GetLongPeriodPrice());
            var additionalOfferItems = GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) subscriptionPricesProvider);
            var unlimitedPeriodOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.MegaPackUnlimitedPeriod, PackType.MegaPack, OfferType.UnlimitedSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(), additionalOfferItems);

            // The order is short, long, unlimited.
            return new IOffer[]{shortSubscriptionOffer, longSubscriptionOffer, unlimitedPeriodOffer};
        }

        /// <summary>
        /// Needs only ISubscriptionPricesProvider and ICrossedOutSubscriptionPricesProvider, since
        /// no trial offer or add-on items are built here.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetMegaPackEverywhereOffers(
            Monetization.Payments.PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;
            // The short offer is a ShortSubscription with all three short prices; they are the
            // same getters PaddleLinkGenerator reads for MegaPackEverywhereShortPeriod.
            var shortSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.MegaPackEverywhereShortPeriod, PackType.MegaPack, OfferType.ShortSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());
            // The long offer is typed RegularSubscription and passes 0 as its regular period
            // price. PaddleLinkGenerator reads the long period prices for this product from its
            // own provider when it makes the link.
            var longSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.MegaPackEverywhereLongPeriod, PackType.MegaPack, OfferType.RegularSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(), 0);
            // Passes null where other unlimited offers pass add-on items, so this offer carries
            // none.
            var unlimitedPeriodOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.MegaPackEverywhere, PackType.MegaPack, OfferType.UnlimitedSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(), null);

            // The order is short, long, unlimited.
            return new IOffer[]{shortSubscriptionOffer, longSubscriptionOffer, unlimitedPeriodOffer};
        }

        /// <summary>
        /// Same three-offer shape as GetWebPackOffers, with Mp3Pack products and pack type.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetMp3PackOffers(Monetization.Payments.PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;
            var crossedOutTrialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutTrialPricesProvider) subscriptionPricesProvider;
            var trialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ITrialPricesProvider) subscriptionPricesProvider;

            var shortSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.Mp3PackShortPeriod, PackType.Mp3Pack, OfferType.ShortSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());

            var trialOffer = new SubscriptionOffer(
                trialPricesProvider.GetInitialTrialPeriodPrice(), Products.Mp3PackTrial, PackType.Mp3Pack, OfferType.TrialSubscription, _currency, null,
                crossedOutTrialPricesProvider.GetCrossedOutTrialPeriodPrice(), trialPricesProvider.GetTrialPeriodPrice());
            var additionalOfferItems = GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) subscriptionPricesProvider);
            var unlimitedPeriodOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.Mp3PackUnlimitedPeriod, PackType.Mp3Pack, OfferType.UnlimitedSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(), additionalOfferItems);

            return new IOffer[]{shortSubscriptionOffer, trialOffer, unlimitedPeriodOffer};
        }

        /// <summary>
        /// Same shape, with SubtitlesPack products and pack type.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetSubtitlesPackOffers(Monetization.Payments.PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;
            var crossedOutTrialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutTrialPricesProvider) subscriptionPricesProvider;
            var trialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ITrialPricesProvider) subscriptionPricesProvider;

            var shortSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.SubtitlesPackShortPeriod, PackType.SubtitlesPack, OfferType.ShortSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());

            var trialOffer = new SubscriptionOffer(
                trialPricesProvider.GetInitialTrialPeriodPrice(), Products.SubtitlesPackTrial, PackType.SubtitlesPack, OfferType.TrialSubscription, _currency, null,
                crossedOutTrialPricesProvider.GetCrossedOutTrialPeriodPrice(), trialPricesProvider.GetTrialPeriodPrice());
            var additionalOfferItems = GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) subscriptionPricesProvider);
            var unlimitedPeriodOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.SubtitlesPackUnlimitedPeriod, PackType.SubtitlesPack, OfferType.UnlimitedSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(), additionalOfferItems);
            return new IOffer[]{shortSubscriptionOffer, trialOffer, unlimitedPeriodOffer};
        }

        /// <summary>
        /// Same shape, with SuperSpeedPack products and pack type.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetSuperSpeedPackOffers(Monetization.Payments.PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;
            var crossedOutTrialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutTrialPricesProvider) subscriptionPricesProvider;
            var trialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ITrialPricesProvider) subscriptionPricesProvider;

            var shortSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.SuperSpeedPackShortPeriod, PackType.SuperSpeedPack, OfferType.ShortSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());

            var trialOffer = new SubscriptionOffer(
                trialPricesProvider.GetInitialTrialPeriodPrice(), Products.SuperSpeedPackTrial, PackType.SuperSpeedPack, OfferType.TrialSubscription, _currency, null,
                crossedOutTrialPricesProvider.GetCrossedOutTrialPeriodPrice(), trialPricesProvider.GetTrialPeriodPrice());
            var additionalOfferItems = GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) subscriptionPricesProvider);
            var unlimitedPeriodOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.SuperSpeedPackUnlimitedPeriod, PackType.SuperSpeedPack, OfferType.UnlimitedSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(), additionalOfferItems);

            return new IOffer[]{shortSubscriptionOffer, trialOffer, unlimitedPeriodOffer};
        }

        /// <summary>
        /// Same shape, with RemoveBrandingPack products and pack type.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetRemoveBrandingPackOffers(Monetization.Payments.PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;
            var crossedOutTrialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ICrossedOutTrialPricesProvider) subscriptionPricesProvider;
            var trialPricesProvider = (Monetization.Payments.PriceProvidersInterfaces.ITrialPricesProvider) subscriptionPricesProvider;

            var shortSubscriptionOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.RemoveBrandingPackShortPeriod, PackType.RemoveBrandingPack, OfferType.ShortSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());

            var trialOffer = new SubscriptionOffer(
                trialPricesProvider.GetInitialTrialPeriodPrice(), Products.RemoveBrandingPackTrial, PackType.RemoveBrandingPack, OfferType.TrialSubscription, _currency, null,
                crossedOutTrialPricesProvider.GetCrossedOutTrialPeriodPrice(), trialPricesProvider.GetTrialPeriodPrice());
            var additionalOfferItems = GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) subscriptionPricesProvider);
            var unlimitedPeriodOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.RemoveBrandingPackUnlimitedPeriod, PackType.RemoveBrandingPack, OfferType.UnlimitedSubscription, _currency, null,
                crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(), additionalOfferItems);

            return new IOffer[]{shortSubscriptionOffer, trialOffer, unlimitedPeriodOffer};
        }

        /// <summary>
        /// Returns one unlimited MegaPack offer priced by GetUnlimitedPrice; the provider must also
        /// implement IAdditionalItemPriceProvider.
        /// </summary>
        public IOffer GetPackThroughExitOffer(Monetization.Payments.PriceProvidersInterfaces.IUnlimitedPriceProvider exitOfferPriceProvider)
        {
            var additionalOfferItems = GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) exitOfferPriceProvider);
            // Passes 0 where the list methods read a crossed-out price from
            // ICrossedOutSubscriptionPricesProvider, so this method needs no crossed-out
            // interface.
            return new Offer(
                exitOfferPriceProvider.GetUnlimitedPrice(), Products.MegaPackUnlimitedPeriodThrough, PackType.MegaPack, OfferType.UnlimitedSubscription, _currency, null, 
                0, additionalOfferItems);
        }

        /// <summary>
        /// Same as the exit offer, but for SuperSalePackUnlimitedPeriod with pack type TheOnlyPack.
        /// </summary>
        public IOffer GetSuperSalePackOffer(Monetization.Payments.PriceProvidersInterfaces.IUnlimitedPriceProvider superSalePriceProvider)
        {
            var additionalOfferItems = GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) superSalePriceProvider);
            return new Offer(superSalePriceProvider.GetUnlimitedPrice(), Products.SuperSalePackUnlimitedPeriod, PackType.TheOnlyPack, OfferType.UnlimitedSubscription, _currency, null, 0, additionalOfferItems);
        }

        /// <summary>
        /// Discount offers use GetDiscountPrice as the unlimited price, a crossed-out price of 0,
        /// and add-on items from the same provider, which must implement
        /// IAdditionalItemPriceProvider.
        /// </summary>
        public IOffer GetDiscountWebPackOffer(Monetization.Payments.PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            // GetDiscountPrice is evaluated before the IAdditionalItemPriceProvider cast, so a
            // provider lacking that interface throws after the discount price has been read.
            return new Offer(
                discountPriceProvider.GetDiscountPrice(), Products.WebPackDiscountUnlimitedPeriod, PackType.WebPack, OfferType.UnlimitedSubscription, _currency, null, 0, GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) discountPriceProvider));
        }

        /// <summary>
        /// Same as the web pack discount offer, with GoldPack products and pack type; the Mp3,
        /// subtitles, super-speed and remove-branding discount methods below follow the same
        /// pattern.
        /// </summary>
        public IOffer GetDiscountGoldPackOffers(Monetization.Payments.PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(discountPriceProvider.GetDiscountPrice(), Products.GoldPackDiscountUnlimitedPeriod, PackType.GoldPack, OfferType.UnlimitedSubscription, _currency, null, 0, GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) discountPriceProvider));
        }

        public IOffer GetDiscountMp3PackOffers(Monetization.Payments.PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(discountPriceProvider.GetDiscountPrice(), Products.Mp3PackDiscountUnlimitedPeriod, PackType.Mp3Pack, OfferType.UnlimitedSubscription, _currency, null, 0, GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) discountPriceProvider));
        }

        public IOffer GetDiscountSubtitlesPackOffers(Monetization.Payments.PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(
                discountPriceProvider.GetDiscountPrice(), Products.SubtitlesPackDiscountUnlimitedPeriod, PackType.SubtitlesPack, OfferType.UnlimitedSubscription, _currency, null,
                0, GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) discountPriceProvider));
        }

        public IOffer GetDiscountSuperSpeedPackOffers(Monetization.Payments.PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(
                discountPriceProvider.GetDiscountPrice(), Products.SuperSpeedPackDiscountUnlimitedPeriod, PackType.SuperSpeedPack, OfferType.UnlimitedSubscription, _currency, null,
                0, GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) discountPriceProvider));
        }

        /// <summary>
        /// The last of the six discount methods, which differ only in product and pack type.
        /// </summary>
        public IOffer GetDiscountRemoveBrandingPackOffers(Monetization.Payments.PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(
                discountPriceProvider.GetDiscountPrice(), Products.RemoveBrandingPackDiscountUnlimitedPeriod, PackType.RemoveBrandingPack, OfferType.UnlimitedSubscription, _currency,
                null, 0, GetAdditionalItems((Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider) discountPriceProvider));
        }

        /// <summary>
        /// Builds a new array on every call with three unlimited add-on items: web, gold and mp3.
        /// The same list is attached whichever pack the main offer belongs to.
        /// </summary>
        private IAdditionalOfferItem[] GetAdditionalItems(
            Monetization.Payments.PriceProvidersInterfaces.IAdditionalItemPriceProvider priceProvider)
        {
            // GetAdditionalItemPrice is called once per item, so three times per call. For
            // example, a provider returning 5 each time gives all three items a price of 5.
            return new IAdditionalOfferItem[]
            {
                new AdditionalOfferItem(Products.AdditionalWebPackItem, OfferType.UnlimitedSubscription, priceProvider.GetAdditionalItemPrice()),
                new AdditionalOfferItem(Products.AdditionalGoldPackItem, OfferType.UnlimitedSubscription, priceProvider.GetAdditionalItemPrice()),
                new AdditionalOfferItem(Products.AdditionalMp3PackItem, OfferType.UnlimitedSubscription, priceProvider.GetAdditionalItemPrice())
            };
        }
    }
}
