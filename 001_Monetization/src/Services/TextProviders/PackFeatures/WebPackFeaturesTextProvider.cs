/*
 * Provides an empty title and an empty but non-null feature list, so a caller enumerating
 * PackFeatures gets zero items instead of a null reference.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class WebPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public WebPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = string.Empty;
            PackFeatures = new List<string>()
            {
               
            };
        }
        public string ExtraFeaturesTitle { get; }
        public List<string> PackFeatures { get; }
    }
}
