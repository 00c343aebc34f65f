using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Wizards;

namespace Monetization.Services.TextProviders
{
    /// <summary>
    /// The everywhere offers start with a trial, so its forms name the trial, subscription and
    /// lifetime plans. Every purchase form source gets the same texts.
    /// </summary>
    public class MegaPackEverywhereTextProvidersFactory : IPackTextProvidersFactory
    {
        public MegaPackEverywhereTextProvidersFactory(MegaPackPurchaseFormSource purchaseFormSource)
        {
        }

        public IPackFormsTextProvider CreatePackFormsTextProvider()
        {
            return new MegaPackEverywhereTrialFormsTextProvider();
        }

        public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
        {
            return new MegaPackEverywhereTrialFeaturesTextProvider();
        }
    }
}
