/*
 * Builds the feature texts for a pack whose item list depends on a build toggle. The title is the
 * same resource in both cases, while Configuration.IsEnabled decides which list is created. The
 * choice is made once in the constructor, so a toggle change after construction does not alter an
 * existing instance.
 */
using System.Collections.Generic;
using Toggling;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class MegaPackEverywhereTrialFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public MegaPackEverywhereTrialFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCMegaPackNewDesignExtraFeaturesTitle;

            // Toggle off gives eight items taken out of numeric order (2, 1, 9, 10, 6, 7, 8, 4),
            // and PackFeatures keeps exactly that order.
            if (!Configuration.IsEnabled<FoundlingBuildConfigToggle>())
            {
                PackFeatures = new List<string>()
                {
                    Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                    Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                    Resources.Monetization.FVCMegaPackFeatureNewDesign9,
                    Resources.Monetization.FVCMegaPackFeatureNewDesign10,
                    Resources.Monetization.FVCMegaPackFeatureNewDesign6,
                    Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                    Resources.Monetization.FVCMegaPackFeatureNewDesign8,
                    Resources.Monetization.FVCMegaPackFeatureNewDesign4
                };
            }
            else
            {
                // Toggle on gives a separate set of six resources, listed in numeric order 1 to 6.
                PackFeatures = new List<string>()
                {
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign1,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign2,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign3,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign4,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign5,
                    Resources.Monetization.FoundlingMegaPackFeatureNewDesign6
                };
            }
        }

        public string ExtraFeaturesTitle { get; }

        public List<string> PackFeatures { get; }
    }
}
