/*
 * Supplies the form and feature text providers for the remove-branding pack through the pack text
 * factory interface; every call returns a newly created provider, not a cached one.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public class RemoveBrandingPackTextProvidersFactory : IPackTextProvidersFactory
    {
        public IPackFormsTextProvider CreatePackFormsTextProvider()
        {
            return new RemoveBrandingPackFormsTextProvider();
        }

        public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
        {
            return new RemoveBrandingPackFeaturesTextProvider();
        }
    }
}
