/*
 * Supplies fixed feature texts for a pack: a title read from one resource and a four-item list
 * built once in the constructor. Both are exposed through get-only properties of
 * IPackFeaturesTextProvider.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class GoldPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public GoldPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCGoldPackSuperFeaturesTitle;
            PackFeatures = new List<string>()
            {
                Resources.Monetization.FVCGoldPackFeature1,
                Resources.Monetization.FVCGoldPackFeature2,
                Resources.Monetization.FVCGoldPackFeature3,
                Resources.Monetization.FVCGoldPackFeature4
            };
        }

        public string ExtraFeaturesTitle { get; }
        public List<string> PackFeatures { get; }
    }
}
