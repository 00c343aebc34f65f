/*
 * Checks which title and footer the Stripe checkout text factory picks for a product, and that a
 * product without Stripe texts gets null.
 */
using Monetization.Payments;
using Monetization.Services.TextProviders.Stripe;
using Xunit;

namespace Monetization.Tests.TextProviders
{
    public class StripeCheckoutTextProviderFactoryTests
    {
        /// <summary>
        /// Builds an offer at a fixed price of 10 in US dollars; only the product, pack and offer
        /// type vary between tests.
        /// </summary>
        private static IStripeCheckoutTextProvider TextsFor(Products product, PackType pack, OfferType type)
        {
            return new StripeCheckoutTextProviderFactory().GetTextProvider(new Offer(10m, product, pack, type, Currency.Usd));
        }

        [Fact]
        public void ProductGetsItsPacksPlanTitleAndFooter()
        {
            var texts = TextsFor(Products.FvcPackMegaPackSubscription6Months, PackType.MegaPack, OfferType.RegularSubscription);

            Assert.Equal("Dravoto Video Converter Mega Pack / 6 months subscription", texts.Title);
            Assert.Equal("Your subscription renews every 6 months. You can cancel it at any time.", texts.CheckoutFooter);
        }

        [Fact]
        public void ProductWithoutStripeTextsGetsNone()
        {
            // For a product without Stripe texts, the expected answer is a null provider rather
            // than an exception.
            Assert.Null(TextsFor(Products.Archives, PackType.GoldPack, OfferType.Actual));
        }
    }
}
