/*
 * Supplies a super-features title and four feature texts numbered 1 to 4 in order. All are read
 * from resources once when the provider is constructed and exposed through get-only properties.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class SubtitlesPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public SubtitlesPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCSubtitlesPackSuperFeaturesTitle;
            PackFeatures = new List<string>()
            {
                Resources.Monetization.FVCSubtitlesPackFeature1,
                Resources.Monetization.FVCSubtitlesPackFeature2,
                Resources.Monetization.FVCSubtitlesPackFeature3,
                Resources.Monetization.FVCSubtitlesPackFeature4
            };
        }
        public string ExtraFeaturesTitle { get; }
        public List<string> PackFeatures { get; }
    }
}
