/*
 * Checks that the mega pack trial feature texts change with the foundling build toggle. Setting
 * turns the toggle on only while the foundling provider is being built.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Tests.TestDoubles;
using Toggling;
using Xunit;

namespace Monetization.Tests.TextProviders
{
    /// <summary>
    /// Shares the Settings collection with the other tests that set environment variables, so xunit
    /// does not run them in parallel with this one.
    /// </summary>
    [Collection("Settings")]
    public class PackFeaturesTextProviderTests
    {
        [Fact]
        public void MegaTrialFeaturesFollowTheFoundlingToggle()
        {
            var regular = new MegaPackEverywhereTrialFeaturesTextProvider().PackFeatures;
            MegaPackEverywhereTrialFeaturesTextProvider foundling;
            using (Setting.Toggle<FoundlingBuildConfigToggle>())
            {
                // Built inside the using block so the toggle is on at construction. The asserts
                // after the block still expect the foundling texts, so the provider is expected to
                // settle its texts when it is built.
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
