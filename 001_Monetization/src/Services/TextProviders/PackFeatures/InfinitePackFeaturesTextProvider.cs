/*
 * Implements IPackFeaturesTextProvider with no content: an empty title and an empty but non-null
 * feature list, so callers can enumerate it without a null check.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class InfinitePackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public InfinitePackFeaturesTextProvider()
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
