using Monetization.Payments;
using Monetization.Services.TextProviders;
using Xunit;

namespace Monetization.Tests.TextProviders
{
    public class GiraffeOfferTextProviderTests
    {
        [Fact]
        public void DiscountOfferShowsThePackTheDiscountAndThePriceWithItsSign()
        {
            var texts = new GiraffeOfferTextProvider("Gold Pack", 40, 12m, Currency.Eur.ToCurrencySign());

            Assert.Equal("Gold Pack", texts.PackName);
            Assert.Equal("-40%", texts.PackOffer);
            Assert.Equal("Get Gold Pack with 40% off for only €12", texts.OfferText);
            Assert.Equal("The offer ends in", texts.TimerText);
        }
    }
}
