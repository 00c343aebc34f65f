/*
 * Supplies a title and four feature texts read from resources once in the constructor. The same
 * List instance is returned on every read, so changes made through PackFeatures persist on this
 * provider.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class RemoveBrandingPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public RemoveBrandingPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCRemoveBrandingPackExtraFeaturesTitle;
            PackFeatures = new List<string>()
            {
                Resources.Monetization.FVCRemoveBrandingPackFeature1,
                Resources.Monetization.FVCRemoveBrandingPackFeature2,
                Resources.Monetization.FVCRemoveBrandingPackFeature3,
                Resources.Monetization.FVCRemoveBrandingPackFeature4
            };
        }
        public string ExtraFeaturesTitle { get; }
        public List<string> PackFeatures { get; }
    }
}
