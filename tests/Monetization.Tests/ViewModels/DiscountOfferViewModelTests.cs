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
        public void DiscountViewModelShowsItsTextsAndPaysForTheDiscountOffer()
        {
            var offer = new Offer(8m, Products.FiftyOffMp3Pack, PackType.Mp3Pack, OfferType.Actual, Currency.Eur);
            var texts = new GiraffeOfferTextProvider("Mp3 Pack", 50, 8m, "€");
            var forms = new Mp3PackFormsTextProvider();
            var viewModel = new DiscountOfferViewModelFactory(offer, texts, forms).CreateDiscountOfferViewModel();
            IOffer paidWithCard = null;
            IOffer paidWithPayPal = null;
            viewModel.OnPayWithCardButtonClicked += chosen => paidWithCard = chosen;
            viewModel.OnPayPalButtonClicked += chosen => paidWithPayPal = chosen;

            viewModel.PayWithCardCommand.Execute(null);
            viewModel.PayPalCommand.Execute(null);

            Assert.Same(offer, viewModel.Offer);
            Assert.Same(offer, paidWithCard);
            Assert.Same(offer, paidWithPayPal);
            Assert.Equal("Get Mp3 Pack with 50% off for only €8", viewModel.TextProvider.OfferText);
            Assert.Equal(forms.PayPalButtonText, viewModel.PayPalButtonText);
            Assert.Equal(forms.PayWithCardButtonText, viewModel.PayWithCardButtonText);
        }
    }
}
