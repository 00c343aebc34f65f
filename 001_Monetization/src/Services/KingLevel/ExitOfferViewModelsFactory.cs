/*
 * Creates the exit offer view models: a container with the purchase header, an enter-key view, a
 * waiting-key view and a single-offer view. Each call returns a new view model. The enter-key and
 * waiting-key views both draw their texts from the same key validation text provider.
 */
using System.Collections.Generic;
using System.Linq;
using Monetization.Payments;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    /// <summary>
    /// The offer view model sells the first of the offers.
    /// </summary>
    public class ExitOfferViewModelsFactory : IExitOfferSaleViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IExitOfferTextProvider _exitOfferTextProvider;
        /// <summary>
        /// Enumerated again on each CreateOfferViewModel call. An empty sequence makes First throw
        /// InvalidOperationException.
        /// </summary>
        private readonly IEnumerable<IOffer> _offers;

        public ExitOfferViewModelsFactory(IKeyValidationTextProvider keyValidationTextProvider,
            IExitOfferTextProvider exitOfferTextProvider, IEnumerable<IOffer> offers, bool isPackBought)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _exitOfferTextProvider = exitOfferTextProvider;
            _offers = offers;
        }

        public IExitOfferStateViewModel CreatePackContainerViewModel()
        {
            return new ExitOfferStateViewModel(_exitOfferTextProvider.PurchaseHeader);
        }

        public IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            return new EnterKeyViewModel(_keyValidationTextProvider);
        }

        public ISingleOfferViewModel CreateOfferViewModel()
        {
            // The card and PayPal button texts come from the exit offer text provider, not from a
            // button text provider.
            return new SingleOfferViewModel(_offers.First(), _exitOfferTextProvider.PayPalButtonText,
                _exitOfferTextProvider.PayWithCardButtonText);
        }

        public IWaitingKeyViewModel CreateWaitingKeyViewModel()
        {
            // If the provider does not implement IWaitingKeyTextProvider, the as cast yields null
            // and the waiting view receives null.
            return new WaitingKeyViewModel(_keyValidationTextProvider as IWaitingKeyTextProvider);
        }
    }
}
