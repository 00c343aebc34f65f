using Monetization.Services.TextProviders.InApp;
using Xunit;

namespace Monetization.Tests.TextProviders
{
    public class InAppPaymentTextProviderTests
    {
        [Fact]
        public void InAppTitlesNameTheirPack()
        {
            Assert.Equal("Install Dravoto Video Converter Super Speed Pack", new SuperSpeedPackInAppPaymentTextProvider().Title);
            Assert.Equal("Install Dravoto Video Converter Web Pack", new WebPackInAppPaymentTextProvider().Title);
        }
    }
}
