using Monetization.Payments;
using Monetization.Services.TextProviders.Stripe;
using Xunit;

namespace Monetization.Tests.TextProviders
{
    public class StripeCheckoutTextProviderFactoryTests
    {
        private static IStripeCheckoutTextProvider TextsFor(Products product, PackType pack, OfferType type)
        {
            return new StripeCheckoutTextProviderFactory().GetTextProvider(new Offer(10m, product, pack, type, Currency.Usd));
        }

        [Fact]
        public void WeeklyGoldOfferGetsGoldTextsWithTheWeeklyRenewalAndThePopups()
        {
            var texts = TextsFor(Products.FvcPackGoldWeek, PackType.GoldPack, OfferType.Initial);

            Assert.Equal("Dravoto Video Converter Gold Pack / 1 week subscription", texts.Title);
            Assert.Equal("Convert videos without limits and with no branding", texts.Description);
            Assert.Equal("Your subscription renews every week. You can cancel it at any time.", texts.CheckoutFooter);
            Assert.Equal("The payment failed. Please try again.", texts.ErrorPopupText);
            Assert.Equal("Thank you! Your payment was successful.", texts.SuccessPopupText);
            Assert.Equal("Processing your payment...", texts.LoadingPopupText);
        }

        [Theory]
        [InlineData(Products.FvcPackGoldExit, PackType.GoldPack, OfferType.Exit, "Dravoto Video Converter Gold Pack / Special offer", "")]
        [InlineData(Products.FvcPackMegaPackSubscription6Months, PackType.MegaPack, OfferType.RegularSubscription,
                    "Dravoto Video Converter Mega Pack / 6 months subscription", "Your subscription renews every 6 months. You can cancel it at any time.")]
        [InlineData(Products.FacInfinitePack, PackType.Unlimited, OfferType.Unlimited, "Dravoto Audio Converter Infinite Pack / Lifetime license", "")]
        public void EachProductGetsItsPlanTitleAndFooter(Products product, PackType pack, OfferType type, string title, string footer)
        {
            var texts = TextsFor(product, pack, type);

            Assert.Equal(title, texts.Title);
            Assert.Equal(footer, texts.CheckoutFooter);
        }

        [Fact]
        public void ProductWithoutStripeTextsGetsNone()
        {
            Assert.Null(TextsFor(Products.Archives, PackType.GoldPack, OfferType.Actual));
        }
    }
}
