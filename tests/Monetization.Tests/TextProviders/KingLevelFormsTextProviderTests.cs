using Monetization.Services.TextProviders.KingLevel;
using Xunit;

namespace Monetization.Tests.TextProviders
{
    public class KingLevelFormsTextProviderTests
    {
        [Fact]
        public void KingFormShowsThePremiumHeaderTheSubheaderPartsAndFourFeatures()
        {
            var texts = new KingLevelFormsTextProvider();

            Assert.Equal("Install Dravoto Video Downloader Premium Pack", texts.PurchaseHeader);
            Assert.Equal("King Pack", texts.KingPackHeader);
            Assert.Equal("Get every feature of Dravoto Video Downloader",
                         string.Join(" ", texts.KingPackSubheaderPart1, texts.KingPackSubheaderPart2, texts.KingPackSubheaderPart3));
            Assert.Equal(new[] { "Download videos without limits", "Convert to MP3 and AVI", "No branding", "Free updates" },
                         texts.KingPackFeatures);
            Assert.Equal("Pay with PayPal", texts.PayPalButtonText);
            Assert.Equal("Buy now", texts.PayWithCardButtonText);
        }
    }
}
