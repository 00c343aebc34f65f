/*
 * Supplies a feature title and an eight-item feature list, both fixed when the provider is
 * constructed.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class MegaPackNewDesignFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public MegaPackNewDesignFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCMegaPackNewDesignExtraFeaturesTitle;
			
            // Items are interleaved rather than sequential (1, 5, 2, 6, 3, 7, 4, 8): positions 1,
            // 3, 5 and 7 hold items 1 to 4, and the others hold items 5 to 8.
            PackFeatures = new List<string>()
            {
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign5,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign6,
                Resources.Monetization.FVCMegaPackFeatureNewDesign3,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8
            };
        }

        public string ExtraFeaturesTitle { get; }

        public List<string> PackFeatures { get; }
    }
}
