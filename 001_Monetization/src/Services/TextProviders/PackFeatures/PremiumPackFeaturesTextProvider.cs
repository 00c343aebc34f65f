/*
 * Supplies a short super-features title and four feature texts, all fixed at construction.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class PremiumPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public PremiumPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVDPremiumPackSuperFeaturesTitleShort;
            // Feature 3 is listed before feature 2, so PackFeatures runs 1, 3, 2, 4 rather than
            // following the resource numbering.
            PackFeatures = new List<string>()
            {
                Resources.Monetization.FVDPremiumPackFeature1,
                Resources.Monetization.FVDPremiumPackFeature3,
                Resources.Monetization.FVDPremiumPackFeature2,
                Resources.Monetization.FVDPremiumPackFeature4,
            };
        }

        public string ExtraFeaturesTitle { get; }
        public List<string> PackFeatures { get; }
    }
}
