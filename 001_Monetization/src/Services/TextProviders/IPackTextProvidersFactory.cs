/*
 * Creates the pack forms text provider and the pack features text provider.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public interface IPackTextProvidersFactory
    {
        IPackFormsTextProvider CreatePackFormsTextProvider();
        IPackFeaturesTextProvider CreatePackFeaturesTextProvider();
    }
}
