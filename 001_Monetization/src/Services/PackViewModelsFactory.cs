/*
 * Creates the pack sale view models from text providers, a design provider, the offers and a
 * discount factory. The container receives the purchase header, the current design and the
 * negation of isPackBought. The offer view receives every offer. The discount view is built by the
 * injected discount factory, and the waiting view by a cast of the key validation provider.
 */
using System.Collections.Generic;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Services
{
    /// <summary>
    /// Each call returns a new view model. The waiting texts come from the key validation text
    /// provider when it also implements IWaitingKeyTextProvider.
    /// </summary>
    public class PackViewModelsFactory : IPackViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IPackFormsTextProvider _packFormsTextProvider;
        private readonly IPackFeaturesTextProvider _packFeaturesTextProvider;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IDiscountOfferViewModelFactory _discountOfferViewModelFactory;
        private readonly IEnumerable<IOffer> _offers;
        /// <summary>
        /// Passed to the container negated. For example, false, the default, gives true.
        /// </summary>
        private readonly bool _isPackBought;

        /// <summary>
        /// A pack already bought shows no animal on its container.
        /// </summary>
        public PackViewModelsFactory(IKeyValidationTextProvider keyValidationTextProvider,
            IPackFormsTextProvider packFormsTextProvider, IPackFeaturesTextProvider packFeaturesTextProvider,
            IOfferDesignProvider offerDesignProvider, IDiscountOfferViewModelFactory discountOfferViewModelFactory,
            IEnumerable<IOffer> offers, bool isPackBought = false)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _packFormsTextProvider = packFormsTextProvider;
            _packFeaturesTextProvider = packFeaturesTextProvider;
            _offerDesignProvider = offerDesignProvider;
            _discountOfferViewModelFactory = discountOfferViewModelFactory;
            _offers = offers;
            _isPackBought = isPackBought;
        }

        public IPackStateViewModel CreatePackContainerViewModel()
        {
            // The design provider is asked again on every call, so a different design can come
            // back each time.
            return new PackStateViewModel(_packFormsTextProvider.PurchaseHeader, _offerDesignProvider.GetOfferDesign(), !_isPackBought);
        }

        public IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            return new EnterKeyViewModel(_keyValidationTextProvider);
        }

        public IOfferViewModel CreateOfferViewModel()
        {
            // The whole offer sequence is passed here, not just its first item as in the exit
            // offer factory.
            return new OfferViewModel(_offers, _packFormsTextProvider, _packFeaturesTextProvider);
        }

        public IDiscountOfferViewModel CreateDiscountOfferViewModel()
        {
            // Delegates entirely to the injected factory. With
            // DiscountOfferViewModelFactory.GetStub, the result carries a null offer and null
            // providers.
            return _discountOfferViewModelFactory.CreateDiscountOfferViewModel();
        }

        public IWaitingKeyViewModel CreateWaitingKeyViewModel()
        {
            return new WaitingKeyViewModel(_keyValidationTextProvider as IWaitingKeyTextProvider);
        }
    }
}
