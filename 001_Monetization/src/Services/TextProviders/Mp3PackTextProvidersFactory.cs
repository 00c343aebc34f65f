/*
 * Supplies the Mp3 pack's form and feature text providers through the shared pack text factory
 * interface; each call creates and returns a new instance.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public class Mp3PackTextProvidersFactory : IPackTextProvidersFactory
    {
        public IPackFormsTextProvider CreatePackFormsTextProvider()
        {
            return new Mp3PackFormsTextProvider();
        }

        public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
        {
            return new Mp3PackFeaturesTextProvider();
        }
    }
}
