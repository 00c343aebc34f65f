/*
 * Supplies a pack title of its own but reuses the gold pack's four feature resources in the same
 * order, so editing those shared resources changes the texts of both packs.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class Mp3PackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public Mp3PackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCMp3PackExtraFeaturesTitle;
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
