using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Tests.TestDoubles;
using Toggling;
using Xunit;

namespace Monetization.Tests.TextProviders
{
    [Collection("Settings")]
    public class PackFeaturesTextProviderTests
    {
        [Fact]
        public void GoldFeaturesListTheFourGoldFeaturesUnderTheirTitle()
        {
            var texts = new GoldPackFeaturesTextProvider();

            Assert.Equal("Gold Pack super features", texts.ExtraFeaturesTitle);
            Assert.Equal(new[] { "Convert videos without limits", "No branding on your videos", "Fast conversion", "Free updates" },
                         texts.PackFeatures);
        }

        [Fact]
        public void PremiumFeaturesKeepTheirWrittenOrder()
        {
            Assert.Equal(new[] { "Download videos without limits", "No branding", "Convert to MP3 and AVI", "Free updates" },
                         new PremiumPackFeaturesTextProvider().PackFeatures);
        }

        [Fact]
        public void MegaTrialFeaturesFollowTheFoundlingToggle()
        {
            var regular = new MegaPackEverywhereTrialFeaturesTextProvider().PackFeatures;
            MegaPackEverywhereTrialFeaturesTextProvider foundling;
            using (Setting.Toggle<FoundlingBuildConfigToggle>())
            {
                foundling = new MegaPackEverywhereTrialFeaturesTextProvider();
            }

            Assert.Equal(8, regular.Count);
            Assert.Equal("No branding on your videos", regular[0]);
            Assert.Equal(6, foundling.PackFeatures.Count);
            Assert.Equal("Convert videos without limits", foundling.PackFeatures[0]);
            Assert.Equal("Everything in Mega Pack", foundling.ExtraFeaturesTitle);
        }
    }
}
