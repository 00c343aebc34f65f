/*
 * Implements every price-provider interface the pack offers need in one object, with euros as the
 * currency and a distinct fixed value for each method. Because no two prices are equal, a test
 * that reads a price off an offer or view model can tell which provider method produced it.
 */
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Tests.TestDoubles
{
    /// <summary>
    /// Every price a different number, so a test sees which price went where.
    /// </summary>
    internal class TestPrices : IOfferCurrencyProvider, ISubscriptionPricesProvider, ICrossedOutSubscriptionPricesProvider,
        ICrossedOutTrialPricesProvider, ITrialPricesProvider, IAdditionalItemPriceProvider, IDiscountPriceProvider,
        IUnlimitedPriceProvider, IPackTwoPricesProvider
    {
        public Currency GetCurrency() => Currency.Eur;
        public decimal GetInitialShortPeriodPrice() => 1m;
        public decimal GetShortPeriodPrice() => 2m;
        public decimal GetInitialLongPeriodPrice() => 3m;
        public decimal GetLongPeriodPrice() => 4m;
        public decimal GetUnlimitedPeriodPrice() => 5m;
        /// <summary>
        /// Crossed-out prices sit well above the regular ones, so, for example, the crossed-out
        /// short price of 11 cannot be mistaken for the short price of 2.
        /// </summary>
        public decimal GetCrossedOutShortPeriodPrice() => 11m;
        public decimal GetCrossedOutLongPeriodPrice() => 13m;
        public decimal GetCrossedOutUnlimitedPeriodPrice() => 15m;
        public decimal GetCrossedOutTrialPeriodPrice() => 17m;
        public decimal GetInitialTrialPeriodPrice() => 6m;
        public decimal GetTrialPeriodPrice() => 7m;
        public decimal GetAdditionalItemPrice() => 0.5m;
        public decimal GetDiscountPrice() => 8m;
        /// <summary>
        /// This is a percentage, not a price: GetDiscount gives 50, while the discounted price
        /// itself comes from GetDiscountPrice as 8.
        /// </summary>
        public int GetDiscount() => 50;
        public decimal GetUnlimitedPrice() => 9m;
        public decimal GetOneYearPrice() => 10m;
    }
}
