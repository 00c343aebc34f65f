/*
 * A title for the extra features section and the list of feature lines.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public interface IPackFeaturesTextProvider
    {
        string ExtraFeaturesTitle { get; }
        List<string> PackFeatures { get; }
    }
}
