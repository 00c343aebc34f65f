/*
 * UI driver for the Fvc super sale. After InitializeViewModels, it shows the offer, enter key,
 * installed key and success screens, and opens and closes the shopping cart. Unlike the Fvd
 * variant it has a shopping cart, and neither variant has a waiting-key screen.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    public interface IFvcSuperSalePackUiService
    {
        void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler);

        void ShowStripeShoppingCart(IShoppingCartViewModel shoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler);

        void CloseStripeShoppingCart(IShoppingCartViewModel viewModel);

        void ShowOffer();

        void ShowEnterKey();

        void ShowEnterKeyInstalled(string key);

        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);

        void ShowSuccessDialog();

        void CloseEnterKey();

        void ExecuteInDisabledKeyEnterContext(System.Action action);
    }
}
