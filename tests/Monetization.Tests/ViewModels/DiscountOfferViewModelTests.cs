/*
 * Checks that the discount offer view model built by its factory exposes the given offer and
 * passes that same instance to both the card and the PayPal button events.
 */
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Xunit;

namespace Monetization.Tests.ViewModels
{
    public class DiscountOfferViewModelTests
    {
        [Fact]
        public void DiscountViewModelPaysForTheDiscountOffer()
        {
            var offer = new Offer(8m, Products.FiftyOffMp3Pack, PackType.Mp3Pack, OfferType.Actual, Currency.Eur);
            // The name, discount percent, price and currency symbol mirror the offer's 50 percent
            // discount at 8 euros.
            var texts = new GiraffeOfferTextProvider("Mp3 Pack", 50, 8m, "€");
            var viewModel = new DiscountOfferViewModelFactory(offer, texts, new Mp3PackFormsTextProvider()).CreateDiscountOfferViewModel();
            IOffer paidWithCard = null;
            IOffer paidWithPayPal = null;
            viewModel.OnPayWithCardButtonClicked += chosen => paidWithCard = chosen;
            viewModel.OnPayPalButtonClicked += chosen => paidWithPayPal = chosen;

            // The asserts rely on each command raising its event before Execute returns.
            viewModel.PayWithCardCommand.Execute(null);
            viewModel.PayPalCommand.Execute(null);

            // Assert.Same checks identity, so a copy of the offer with equal values would fail.
            Assert.Same(offer, viewModel.Offer);
            Assert.Same(offer, paidWithCard);
            Assert.Same(offer, paidWithPayPal);
        }
    }
}
