/*
 * UI driver for the exit offer sale, with the same shape as IPackSaleUiService minus the discount
 * offer, barrier and gift. The handlers go to InitializeViewModels. The Show methods then move
 * between the offer, enter key, waiting key, installed key and success screens.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    public interface IExitOfferSaleUiService
    {
        void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler);

        void ShowOffer();

        void ShowEnterKey();

        void ShowWaitingKey();
        void ShowReceivedKey(string key);

        void ShowEnterKeyInstalled(string key);

        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);

        void ShowSuccessDialog();

        void CloseEnterKey();

        /// <summary>
        /// The shopping cart receives its view model and handler on each call.
        /// </summary>
        void ShowStripeShoppingCart(IShoppingCartViewModel shoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler);

        void CloseStripeShoppingCart(IShoppingCartViewModel viewModel);
    }
}
