/*
 * Checks the offers each pack factory builds from price providers by rendering each offer as one
 * string: product, pack, type, price/crossed-out/recurrent price and currency. TestPrices supplies
 * every number. Split tests and toggles set in using blocks decide which mega pack products come
 * out, and the "Settings" collection keeps these tests from running in parallel with other tests
 * in that collection. A provider lacking the extra price interfaces shows the factories' casting
 * failure.
 */
using System;
using System.Linq;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Tests.TestDoubles;
using SplitTesting.Tests;
using Toggling;
using Xunit;

namespace Monetization.Tests.Payments
{
    [Collection("Settings")]
    public class PackOffersFactoriesTests
    {
        private readonly TestPrices _prices = new TestPrices();

        private static string Describe(IOffer offer)
        {
            // Offers that are not SubscriptionOffer leave the recurrent slot empty, as in "5/15/
            // Eur".
            var recurrent = (offer as SubscriptionOffer)?.RecurrentPrice;
            return string.Format("{0} {1} {2} {3}/{4}/{5} {6}", offer.Product, offer.Pack, offer.Type, offer.Price,
                offer.CrossedOutPrice, recurrent, offer.Currency);
        }

        [Fact]
        public void PackOffersFactoryGivesShortLongAndUnlimitedWithExtrasOnTheUnlimited()
        {
            var offers = new PackOffersFactory(_prices).GetGoldPackOffers(_prices).ToArray();

            Assert.Equal(new[]
                {
                    "GoldPackTorrentDevelopment2OneMonth GoldPack Initial 1/11/2 Eur",
                    "GoldPackTorrentDevelopment2OneMonth7M GoldPack Final 3/13/4 Eur",
                    "GoldPackTorrentDevelopment2OneMonth6M GoldPack Actual 5/15/ Eur"
                }, offers.Select(Describe));
            // Only the third offer's extras are checked; its TotalPrice of 6.5 against a price of
            // 5 shows extras are added in, while the first offer's total equals its price of 1.
            Assert.Equal(new[] { Products.Archives, Products.FileSharing, Products.Computers },
                offers[2].AdditionalOfferItems.Select(i => i.Product).ToArray());
            Assert.Equal(6.5m, offers[2].TotalPrice);
            Assert.Equal(1m, offers[0].TotalPrice);
        }

        /// <summary>
        /// No group gives the base products; Middle and High switch to the additional-devices and
        /// more-devices families; Low with the foundling group and both toggles gives the five-day
        /// trial first.
        /// </summary>
        [Theory]
        [InlineData(null, false, "MegaPack3DayTrialMonth MegaPackOneMonthMonetization MegaPack6M MegaPackExit")]
        [InlineData("Middle", false, "MegaPack3DayTrialMonthAdditionalDevices MegapackOneMonthAdditionalDevices MegaPackAdditionalDevices MegaPackExitAdditionalDevices")]
        [InlineData("High", false, "MegaPack3DayTrialMonthMoreDevices MegapackOneMonthMoreDevices MegapackMoreDevices MegaPackExitMoreDevices")]
        [InlineData("Low", true, "MegaPack5DayTrialMonth MegaPackOneMonthMonetization MegaPack6M MegaPackExit")]
        public void MegaPackEverywhereProductsFollowTheSplitTestsAndToggles(string priceGroup, bool foundling, string products)
        {
            using (Setting.SplitTest<OptimalPriceTrialUnlimSplitTest>(priceGroup))
            using (Setting.SplitTest<TrialFor5FoundlingSplitTest>(foundling ? "Enabled" : null))
            using (foundling ? Setting.Toggle<TrialFor5FoundlingFeature>() : null)
            using (foundling ? Setting.Toggle<FoundlingBuildConfigToggle>() : null)
            {
                var factory = new PackOffersFactory(_prices);
                // The exit offer is appended so its product is checked under the same settings.
                var offers = factory.GetMegaPackEverywhereOffers(_prices).Concat(new[] { factory.GetPackThroughExitOffer(_prices) });

                Assert.Equal(products, string.Join(" ", offers.Select(o => o.Product)));
            }
        }

        [Fact]
        public void FoundlingTrialNeedsBothTogglesAndTheGroup()
        {
            // Group plus one toggle, without FoundlingBuildConfigToggle, still gives the three-day
            // trial.
            using (Setting.SplitTest<TrialFor5FoundlingSplitTest>("Enabled"))
            using (Setting.Toggle<TrialFor5FoundlingFeature>())
            {
                Assert.Equal(Products.MegaPack3DayTrialMonth, new PackOffersFactory(_prices).GetMegaPackEverywhereOffers(_prices).First().Product);
            }
        }

        [Fact]
        public void PackOffersFactoryWithTrialGivesShortTrialAndUnlimited()
        {
            var factory = new PackOffersFactoryWithTrial(_prices);

            Assert.Equal(new[]
                {
                    "WebPackShortPeriod WebPack ShortSubscription 1/11/2 Eur",
                    "WebPackTrial WebPack TrialSubscription 6/17/7 Eur",
                    "WebPackUnlimitedPeriod WebPack UnlimitedSubscription 5/15/ Eur"
                }, factory.GetWebPackOffers(_prices).Select(Describe));
            // The discount offer's crossed-out price renders as 0.
            Assert.Equal("WebPackDiscountUnlimitedPeriod WebPack UnlimitedSubscription 8/0/ Eur", Describe(factory.GetDiscountWebPackOffer(_prices)));
            Assert.Equal(9.5m + 1m, factory.GetSuperSalePackOffer(_prices).TotalPrice);
        }

        [Fact]
        public void AProviderWithoutTheExtraPriceInterfacesIsRefused()
        {
            // PlainPrices implements only ISubscriptionPricesProvider, so factories that cast the
            // provider to their extra price interfaces throw InvalidCastException.
            var plain = new PlainPrices();

            Assert.Throws<InvalidCastException>(() => new PackOffersFactory(_prices).GetMp3PackOffers(plain));
            Assert.Throws<InvalidCastException>(() => new PackOffersFactoryWithTrial(_prices).GetGoldPackOffers(plain));
        }

        [Fact]
        public void FvdPackOffersFactoryGivesMonthlyHalfYearAndUnlimitedPremiumOffers()
        {
            // Subscription offers here show a recurrent price of 0, while the unlimited offer
            // leaves that slot empty.
            Assert.Equal(new[]
                {
                    "FvdPremiumPackMonthlySubscriptionWithDiscountProduct PremiumPack RegularSubscription 2/0/0 Eur",
                    "FvdPremiumPackHalfYearSubscriptionWithDiscountProduct PremiumPack LongSubscription 4/0/0 Eur",
                    "FvdUnlimited PremiumPack UnlimitedSubscription 5/0/ Eur"
                }, new FvdPackOffersFactory(_prices).GetPremiumPackOffers(_prices).Select(Describe));
        }

        private class PlainPrices : ISubscriptionPricesProvider
        {
            public decimal GetInitialShortPeriodPrice() => 1m;
            public decimal GetShortPeriodPrice() => 1m;
            public decimal GetInitialLongPeriodPrice() => 1m;
            public decimal GetLongPeriodPrice() => 1m;
            public decimal GetUnlimitedPeriodPrice() => 1m;
        }
    }
}
