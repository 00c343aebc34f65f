/*
 * Supplies the Gold pack's form and feature text providers through the common pack text factory
 * interface, creating a new instance on every call.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public class GoldPackTextProvidersFactory : IPackTextProvidersFactory
    {
        public IPackFormsTextProvider CreatePackFormsTextProvider()
        {
            return new GoldPackFormsTextProvider();
        }

        public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
        {
            return new GoldPackFeaturesTextProvider();
        }
    }
}
