/*
 * Builds the priced offers shown for each pack. Each public method reads prices from one provider
 * object and wraps them, together with a product and a pack type, into Offer or SubscriptionOffer
 * objects that all carry the currency read at construction. The set methods return three offers in
 * the same order: the short-period subscription, the long-period subscription, then the
 * unlimited-period offer. All set methods except GetMegaPackEverywhereOffers attach the add-on
 * items built by GetAdditionalItems to the unlimited offer. The single-offer methods cover
 * discount, super-sale and exit prices. For the mega pack "everywhere" set and the exit offer,
 * private helpers pick the product from split-test groups and feature toggles each time they are
 * called.
 */
namespace Monetization.Payments
{
    /// <summary>
    /// Holds no state besides the currency, so one instance can build offers for any number of
    /// providers. Every call creates new offer and add-on item objects.
    /// </summary>
    public class PackOffersFactory : IPackOffersFactory
    {
        /// <summary>
        /// Set only in the constructor and passed to every Offer and SubscriptionOffer built here.
        /// GetCurrency is not called again after construction, so all offers from one instance get
        /// the same value.
        /// </summary>
        private readonly Currency _currency;

        public PackOffersFactory(IOfferCurrencyProvider offerCurrencyProvider)
        {
            _currency = offerCurrencyProvider.GetCurrency();
        }

        /// <summary>
        /// The provider must also implement ICrossedOutSubscriptionPricesProvider and
        /// IAdditionalItemPriceProvider, or the explicit casts throw InvalidCastException. A null
        /// provider passes the first cast but throws NullReferenceException at the first price
        /// call, before any offer exists.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetWebPackOffers(PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            // The cast returns the same object viewed through another interface, so crossed-out
            // and regular prices always come from one source.
            var crossedOutSubscriptionPricesProvider =
                (PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;
            // The short-period offer takes three prices from the provider: the initial
            // short-period price as its price, the crossed-out short price, and the regular
            // short-period price as the recurrent price. It is tagged Initial.
            var initialShortPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.WebPackOneMonthTrial6M,
                    PackType.WebPack, OfferType.Initial,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            // Mirrors the short offer, using the long-period getters and the Final tag. The
            // Initial, Final, Actual tagging is shared by every set method except
            // GetMegaPackOffers.
            var initialLongPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.WebPackOneMonthTrial7M,
                    PackType.WebPack, OfferType.Final,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            // The add-on items are built once per call and attached only to the unlimited offer.
            // The subscription offers carry none.
            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)subscriptionPricesProvider);

            // The unlimited offer is a plain Offer, not a SubscriptionOffer, so it takes no
            // recurrent price. Only the crossed-out unlimited price and the add-on items are
            // passed besides the base arguments.
            var unlimitedPricedOffer =
                new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.WebPackLifetimeuds,
                    PackType.WebPack, OfferType.Actual, _currency,
                    crossedOutOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                    additionalOfferItems: additionalOfferItems);
            // Every set method returns short, long, unlimited in this order. That includes
            // GetMegaPackEverywhereOffers, which builds its unlimited offer first.
            return new IOffer[]
                {
                    initialShortPricedSubscriptionOffer,
                    initialLongPricedSubscriptionOffer,
                    unlimitedPricedOffer
                };
        }

        /// <summary>
        /// Same steps and tags as GetWebPackOffers, with GoldPack products and PackType.GoldPack.
        /// The unlimited offer here uses GoldPackTorrentDevelopment2OneMonth6M.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetGoldPackOffers(PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider =
                (PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;
            var initialShortPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.GoldPackTorrentDevelopment2OneMonth,
                    PackType.GoldPack, OfferType.Initial,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var initialLongPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.GoldPackTorrentDevelopment2OneMonth7M,
                    PackType.GoldPack, OfferType.Final,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            // Each set method makes its own add-on array, so the gold pack's unlimited offer does
            // not share item objects with any other pack.
            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var unlimitedPricedOffer =
                new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.GoldPackTorrentDevelopment2OneMonth6M,
                    PackType.GoldPack, OfferType.Actual, _currency,
                    crossedOutOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                    additionalOfferItems: additionalOfferItems);
            return new IOffer[]
                {
                    initialShortPricedSubscriptionOffer,
                    initialLongPricedSubscriptionOffer,
                    unlimitedPricedOffer
                };
        }

        /// <summary>
        /// Uses the same price getters as the other fixed sets but different tags: the short offer
        /// is Final, the long offer is Exit and the unlimited offer is Actual. Its products are
        /// fixed and not chosen by split tests.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetMegaPackOffers(PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider =
               (PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;
            // Unlike the short offers of the other packs, this one is tagged Final rather than
            // Initial.
            var initialShortPricedSubscriptionOffer =
               new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.MegaPack3DayTrialMonth6M,
                   PackType.MegaPack, OfferType.Final,
                   _currency,
                   crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                   recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var initialLongPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.MegaPack3DayTrialMonth7M,
                    PackType.MegaPack, OfferType.Exit,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)subscriptionPricesProvider);

            // The unlimited-period price is paired with MegaPackOneMonth here.
            // GetMegaPackEverywhereOffers instead picks its unlimited product through
            // GetMegaPackUnlimited.
            var unlimitedPricedOffer =
                new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.MegaPackOneMonth,
                    PackType.MegaPack, OfferType.Actual, _currency,
                    crossedOutOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                    additionalOfferItems: additionalOfferItems);
            return new IOffer[]
                {
                    initialShortPricedSubscriptionOffer,
                    initialLongPricedSubscriptionOffer,
                    unlimitedPricedOffer
                };
        }

        /// <summary>
        /// Differs from GetMegaPackOffers in three ways. The products come from the split-test
        /// helpers, the long offer's recurrent price is decimal.Zero, and the unlimited offer
        /// carries neither add-on items nor a cast to IAdditionalItemPriceProvider. So here the
        /// provider need only implement ICrossedOutSubscriptionPricesProvider besides
        /// ISubscriptionPricesProvider.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetMegaPackEverywhereOffers(PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider =
             (PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            // Each helper reads the split-test state on its own. For example, in group High of
            // OptimalPriceTrialUnlimSplitTest the three products are MegapackMoreDevices,
            // MegaPack3DayTrialMonthMoreDevices and MegapackOneMonthMoreDevices. When that test
            // was not added, they are MegaPack6M, a 3- or 5-day trial, and
            // MegaPackOneMonthMonetization.
            var unlimitedProduct = GetMegaPackUnlimited();
            var trialProduct = GetMegaPackTrial();
            var oneMonthProduct = GetMegaPackOneMonth();

            // Built before the subscription offers but placed last in the returned array.
            var unlimitedPricedOffer =
                new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), unlimitedProduct,
                    PackType.MegaPack, OfferType.Actual, _currency,
                    crossedOutOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice());
            var initialShortPricedSubscriptionOffer =
               new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), trialProduct,
                   PackType.MegaPack, OfferType.Initial,
                   _currency,
                   crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                   recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            // Passes decimal.Zero as the recurrent price instead of calling GetLongPeriodPrice, so
            // this long offer carries no recurring amount from the provider.
            var initialLongPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), oneMonthProduct,
                    PackType.MegaPack, OfferType.Final,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                    recurrentSubscriptionOfferPrice: decimal.Zero);

            return new IOffer[]
                {
                    initialShortPricedSubscriptionOffer,
                    initialLongPricedSubscriptionOffer,
                    unlimitedPricedOffer
                };
        }

        /// <summary>
        /// Maps the OptimalPriceTrialUnlimSplitTest group to a one-month product. Middle and High
        /// each get their own variant. If the test was not added, or its group is any other value,
        /// the default is returned.
        /// </summary>
        private static Products GetMegaPackOneMonth()
        {
            // WasAdded guards the group lookups, so the group of this test is read only after the
            // test was added.
            if (SplitTesting.SplitTests.WasAdded<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>())
            {
                // The group is fetched again for each comparison instead of being stored. Both
                // fetches go through SplitTests, and the Middle check runs first.
                if (SplitTesting.SplitTests.GetSplitTestGroupFor<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>()
                    == SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest.Groups.Middle)
                {
                    return Products.MegapackOneMonthAdditionalDevices;
                }
                if (SplitTesting.SplitTests.GetSplitTestGroupFor<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>()
                    == SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest.Groups.High)
                {
                    return Products.MegapackOneMonthMoreDevices;
                }
            }

            // Reached both when the test was not added and when the user is in a group other than
            // Middle or High.
            return Products.MegaPackOneMonthMonetization;
        }

        /// <summary>
        /// Checks the price split test first, so its Middle and High groups take priority over the
        /// 5-day trial. The toggle chain below runs only when that test was not added or gave some
        /// other group.
        /// </summary>
        private static Products GetMegaPackTrial()
        {
            if (SplitTesting.SplitTests.WasAdded<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>())
            {
                if (SplitTesting.SplitTests.GetSplitTestGroupFor<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>()
                    == SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest.Groups.Middle)
                {
                    return Products.MegaPack3DayTrialMonthAdditionalDevices;
                }
                if (SplitTesting.SplitTests.GetSplitTestGroupFor<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>()
                    == SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest.Groups.High)
                {
                    return Products.MegaPack3DayTrialMonthMoreDevices;
                }
            }

            // The && chain runs left to right and stops at the first false value. So the
            // build-config toggle is read only when the feature toggle is on, and the
            // TrialFor5FoundlingSplitTest group only when both toggles are on. All three must hold
            // to get the 5-day trial.
            if (Toggling.IncompleteFeatures.IsEnabled<Toggling.TrialFor5FoundlingFeature>()
                && Toggling.Configuration.IsEnabled<Toggling.FoundlingBuildConfigToggle>()
                && SplitTesting.SplitTests.GetSplitTestGroupFor<SplitTesting.Tests.TrialFor5FoundlingSplitTest>()
                    == SplitTesting.Tests.TrialFor5FoundlingSplitTest.Groups.Enabled)
            {
                return Products.MegaPack5DayTrialMonth;
            }
            // The 3-day trial is the result whenever neither the price test nor the full toggle
            // chain picked another product.
            return Products.MegaPack3DayTrialMonth;
        }

        /// <summary>
        /// Same Middle and High mapping as the other helpers, with MegaPack6M as the default for
        /// the unlimited slot of GetMegaPackEverywhereOffers.
        /// </summary>
        private static Products GetMegaPackUnlimited()
        {
            if (SplitTesting.SplitTests.WasAdded<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>())
            {
                if (SplitTesting.SplitTests.GetSplitTestGroupFor<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>()
                    == SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest.Groups.Middle)
                {
                    return Products.MegaPackAdditionalDevices;
                }
                if (SplitTesting.SplitTests.GetSplitTestGroupFor<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>()
                    == SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest.Groups.High)
                {
                    return Products.MegapackMoreDevices;
                }
            }
            return Products.MegaPack6M;
        }

        /// <summary>
        /// Private in a class that is not partial, so GetPackThroughExitOffer is its only caller.
        /// It follows the same mapping, with MegaPackExit as the default.
        /// </summary>
        private static Products GetMegaPackExitOffer()
        {
            if (SplitTesting.SplitTests.WasAdded<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>())
            {
                if (SplitTesting.SplitTests.GetSplitTestGroupFor<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>()
                    == SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest.Groups.Middle)
                {
                    return Products.MegaPackExitAdditionalDevices;
                }
                if (SplitTesting.SplitTests.GetSplitTestGroupFor<SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest>()
                    == SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest.Groups.High)
                {
                    return Products.MegaPackExitMoreDevices;
                }
            }

            return Products.MegaPackExit;
        }

        /// <summary>
        /// Same steps and tags as GetWebPackOffers, with Mp3Pack products and PackType.Mp3Pack.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetMp3PackOffers(PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider =
                (PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;
            var initialShortPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.Mp3PackTrial,
                    PackType.Mp3Pack, OfferType.Initial,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var initialLongPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.Mp3PackTrialLL,
                    PackType.Mp3Pack, OfferType.Final,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var unlimitedPricedOffer =
                new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.Mp3PackLifetimeuds,
                    PackType.Mp3Pack, OfferType.Actual, _currency,
                    crossedOutOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                    additionalOfferItems: additionalOfferItems);
            return new IOffer[]
                {
                    initialShortPricedSubscriptionOffer,
                    initialLongPricedSubscriptionOffer,
                    unlimitedPricedOffer
                };
        }

        /// <summary>
        /// Same steps and tags as GetWebPackOffers. The subtitles products are tagged
        /// PackType.TextPack.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetSubtitlesPackOffers(PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider =
                (PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;
            var initialShortPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.WorldwidePremiumPack2MonthTrial,
                    PackType.TextPack, OfferType.Initial,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var initialLongPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.WorldwidePremiumPack2MonthTrial7M,
                    PackType.TextPack, OfferType.Final,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var unlimitedPricedOffer =
                new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.WorldwidePremiumPack2Lifetimeuds,
                    PackType.TextPack, OfferType.Actual, _currency,
                    crossedOutOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                    additionalOfferItems: additionalOfferItems);
            return new IOffer[]
                {
                    initialShortPricedSubscriptionOffer,
                    initialLongPricedSubscriptionOffer,
                    unlimitedPricedOffer
                };
        }

        /// <summary>
        /// Same steps and tags as GetWebPackOffers, with SuperSpeedPack products and
        /// PackType.SuperSpeedPack.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetSuperSpeedPackOffers(PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider =
                (PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;
            var initialShortPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.SuperSpeedPack2MonthTrial,
                    PackType.SuperSpeedPack, OfferType.Initial,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetShortPeriodPrice());
            var initialLongPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.SuperSpeedPack2MonthTrial7M,
                    PackType.SuperSpeedPack, OfferType.Final,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var unlimitedPricedOffer =
                new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.SuperSpeedPack2Lifetimeuds,
                    PackType.SuperSpeedPack, OfferType.Actual, _currency,
                    crossedOutOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                    additionalOfferItems: additionalOfferItems);
            return new IOffer[]
                {
                    initialShortPricedSubscriptionOffer,
                    initialLongPricedSubscriptionOffer,
                    unlimitedPricedOffer
                };
        }

        /// <summary>
        /// Same steps and tags as GetWebPackOffers, with the BasicRemoveBrandingPack2M products and
        /// PackType.RemovebrandingPack. The unlimited slot uses BasicRemoveBrandingPack2M9M.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOffer> GetRemoveBrandingPackOffers(PriceProvidersInterfaces.ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var crossedOutSubscriptionPricesProvider =
                (PriceProvidersInterfaces.ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;
            var initialShortPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.BasicRemoveBrandingPack2M,
                    PackType.RemovebrandingPack, OfferType.Initial,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var initialLongPricedSubscriptionOffer =
                new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.BasicRemoveBrandingPack2M7M,
                    PackType.RemovebrandingPack, OfferType.Final,
                    _currency,
                    crossedOutSubscriptionOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                    recurrentSubscriptionOfferPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var unlimitedPricedOffer =
                new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.BasicRemoveBrandingPack2M9M,
                    PackType.RemovebrandingPack, OfferType.Actual, _currency,
                    crossedOutOfferPrice: crossedOutSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                    additionalOfferItems: additionalOfferItems);
            return new IOffer[]
                {
                    initialShortPricedSubscriptionOffer,
                    initialLongPricedSubscriptionOffer,
                    unlimitedPricedOffer
                };
        }

        /// <summary>
        /// Builds one MegaPack offer at the provider's unlimited price, with the product chosen by
        /// GetMegaPackExitOffer from the split-test group. It has no crossed-out price and no
        /// add-on items. The provider is not cast, so any IUnlimitedPriceProvider works here.
        /// </summary>
        public IOffer GetPackThroughExitOffer(PriceProvidersInterfaces.IUnlimitedPriceProvider exitOfferPriceProvider)
        {
            return new Offer(exitOfferPriceProvider.GetUnlimitedPrice(), GetMegaPackExitOffer(), PackType.MegaPack,
                OfferType.Actual, _currency);
        }

        /// <summary>
        /// Unlike GetPackThroughExitOffer, this one needs superSalePriceProvider to also implement
        /// IAdditionalItemPriceProvider.
        /// </summary>
        public IOffer GetSuperSalePackOffer(PriceProvidersInterfaces.IUnlimitedPriceProvider superSalePriceProvider)
        {
            // The cast runs before the price is read, so a provider without that interface throws
            // InvalidCastException and no offer is built.
            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)superSalePriceProvider);

            return new Offer(superSalePriceProvider.GetUnlimitedPrice(), Products.SuperSaleOfferUnlimited, PackType.SuperSale,
                OfferType.Actual, _currency, additionalOfferItems: additionalOfferItems);
        }

        /// <summary>
        /// All six discount methods share one shape: add-ons from the same provider, the price from
        /// GetDiscountPrice, OfferType.Actual and no crossed-out price. Only the product and the
        /// pack type differ between them.
        /// </summary>
        public IOffer GetDiscountWebPackOffer(PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            // The discount provider must also implement IAdditionalItemPriceProvider, or this cast
            // throws before GetDiscountPrice is called.
            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)discountPriceProvider);

            return new Offer(discountPriceProvider.GetDiscountPrice(), Products.FiftyOffWebPackOneMonth, PackType.WebPack, OfferType.Actual,
                _currency, additionalOfferItems: additionalOfferItems);
        }

        /// <summary>
        /// Returns one gold pack offer with the FiftyOffGoldPackTorrentDevelopment2OneMonth
        /// product.
        /// </summary>
        public IOffer GetDiscountGoldPackOffers(PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)discountPriceProvider);

            return new Offer(discountPriceProvider.GetDiscountPrice(), Products.FiftyOffGoldPackTorrentDevelopment2OneMonth,
                PackType.GoldPack, OfferType.Actual, _currency, additionalOfferItems: additionalOfferItems);
        }

        public IOffer GetDiscountMp3PackOffers(PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)discountPriceProvider);

            return new Offer(discountPriceProvider.GetDiscountPrice(), Products.FiftyOffMp3Pack, PackType.Mp3Pack,
                OfferType.Actual, _currency, additionalOfferItems: additionalOfferItems);
        }

        /// <summary>
        /// The subtitles discount uses PackType.TextPack, matching GetSubtitlesPackOffers.
        /// </summary>
        public IOffer GetDiscountSubtitlesPackOffers(PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)discountPriceProvider);

            return new Offer(discountPriceProvider.GetDiscountPrice(), Products.FiftyOffWordlwidePack, PackType.TextPack,
                OfferType.Actual, _currency, additionalOfferItems: additionalOfferItems);
        }

        public IOffer GetDiscountSuperSpeedPackOffers(PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)discountPriceProvider);

            return new Offer(discountPriceProvider.GetDiscountPrice(), Products.FiftyOffSuperSpeedPack, PackType.SuperSpeedPack,
                OfferType.Actual, _currency, additionalOfferItems: additionalOfferItems);
        }

        /// <summary>
        /// Pairs FiftyOffRemoveBrandingPack with PackType.RemovebrandingPack, the same pack type as
        /// GetRemoveBrandingPackOffers.
        /// </summary>
        public IOffer GetDiscountRemoveBrandingPackOffers(PriceProvidersInterfaces.IDiscountPriceProvider discountPriceProvider)
        {
            var additionalOfferItems = GetAdditionalItems((PriceProvidersInterfaces.IAdditionalItemPriceProvider)discountPriceProvider);

            return new Offer(discountPriceProvider.GetDiscountPrice(), Products.FiftyOffRemoveBrandingPack, PackType.RemovebrandingPack,
                OfferType.Actual, _currency, additionalOfferItems: additionalOfferItems);
        }

        /// <summary>
        /// Returns a new three-item array on every call, so no two offers share item objects.
        /// </summary>
        private IAdditionalOfferItem[] GetAdditionalItems(PriceProvidersInterfaces.IAdditionalItemPriceProvider priceProvider)
        {
            // The items are Archives, FileSharing and Computers, in that order, each tagged
            // Actual. GetAdditionalItemPrice is called once per item, three times per call. A
            // provider whose price changes between calls would therefore give the items different
            // prices.
            return new IAdditionalOfferItem[]
                       {
                           new AdditionalOfferItem(Products.Archives, OfferType.Actual, priceProvider.GetAdditionalItemPrice()),
                           new AdditionalOfferItem(Products.FileSharing, OfferType.Actual, priceProvider.GetAdditionalItemPrice()),
                           new AdditionalOfferItem(Products.Computers, OfferType.Actual, priceProvider.GetAdditionalItemPrice())
                       };
        }
    }
}
