/*
 * Builds the view models of a super sale pack screen from the text providers and the single offer
 * stored at construction. The state container takes the purchase header as its title, the key
 * entry works from the key validation texts, and the offer panel gets the PayPal and card button
 * texts. Each call creates a new instance, so a caller that needs one shared view model must keep
 * the one it got.
 */
using System.Globalization;
using Monetization.Model.FVC;
using Monetization.Payments;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    public class SuperSalePackViewModelsFactory : ISuperSalePackViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IPackFormsTextProvider _packFormsTextProvider;
        private readonly IOffer _offer;

        /// <summary>
        /// The view models read only the texts and the offer; the offer carries its own currency.
        /// </summary>
        public SuperSalePackViewModelsFactory(IKeyValidationTextProvider keyValidationTextProvider,
            IPackFormsTextProvider packFormsTextProvider, IOffer offer, IOfferCurrencyProvider offerCurrencyProvider,
            SuperSalePacksSetModel superSalePacksSetModel, CultureInfo cultureInfo, bool isPackBought)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _packFormsTextProvider = packFormsTextProvider;
            _offer = offer;
        }

        /// <summary>
        /// The header is read from the forms text provider on each call, not once at construction.
        /// </summary>
        public ISuperSalePackStateViewModel CreatePackContainerViewModel()
        {
            return new SuperSalePackStateViewModel(_packFormsTextProvider.PurchaseHeader);
        }

        public IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            return new EnterKeyViewModel(_keyValidationTextProvider);
        }

        public ISingleOfferViewModel CreateOfferViewModel()
        {
            return new SingleOfferViewModel(_offer, _packFormsTextProvider.PayPalButtonText,
                _packFormsTextProvider.PayWithCardButtonText);
        }
    }
}
