/*
 * Implements IPackFeaturesTextProvider with no content: the title is an empty string and the
 * feature list is empty, so consumers get zero items rather than null.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class SuperSpeedPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public SuperSpeedPackFeaturesTextProvider()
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
