using Monetization.Services.TextProviders.PackInstalled;
using Xunit;

namespace Monetization.Tests.TextProviders
{
    public class PackInstalledTextProviderTests
    {
        [Fact]
        public void GenericNoticePutsThePackNameInTitleAndText()
        {
            var texts = new PackInstalledTextProvider("Web Pack");

            Assert.Equal("Web Pack installed", texts.PackInstalledWindowTitle);
            Assert.Equal("Web Pack was installed successfully.", texts.PackInstalledWindowText);
            Assert.Equal("OK", texts.PackInstalledButtonText);
        }

        [Fact]
        public void PackNoticesUseTheirOwnTextsAndButton()
        {
            var gold = new GoldPackInstalledTextProvider();
            var mega = new MegaPackInstalledTextProvider();

            Assert.Equal("Gold Pack installed", gold.PackInstalledWindowTitle);
            Assert.Equal("Gold Pack was installed successfully.", gold.PackInstalledWindowText);
            Assert.Equal("OK", gold.PackInstalledButtonText);
            Assert.Equal("Mega Pack installed", mega.PackInstalledWindowTitle);
            Assert.Equal("Start using it", mega.PackInstalledButtonText);
        }
    }
}
