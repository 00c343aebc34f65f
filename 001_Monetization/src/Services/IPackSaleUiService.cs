/*
 * UI driver for a pack sale. InitializeViewModels takes the offer and enter-key handlers. The Show
 * methods then bring up the offer, discount offer, enter key, waiting key, installed key and
 * success screens.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IPackSaleUiService
    {
        void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler);

        /// <summary>
        /// The shopping cart, barrier and gift receive their view model and handler on each call,
        /// unlike the handlers passed to InitializeViewModels.
        /// </summary>
        void ShowStripeShoppingCart(IShoppingCartViewModel shoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler);

        void ShowBarrier(IBarrierViewModel barrierViewModel, IBarrierHandler handler);
        void ShowGift(IGiftViewModel giftViewModel, IGiftHandler handler);

        void ShowOffer();

        void ShowDiscountOffer();

        void ShowEnterKey();

        void ShowWaitingKey();
        void ShowReceivedKey(string key);

        void ShowEnterKeyInstalled(string key);

        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);

        void CloseBarrier(IBarrierViewModel barrierViewModel);

        void CloseGift(IGiftViewModel giftViewModel);

        void ShowSuccessDialog();

        void CloseEnterKey();

        /// <summary>
        /// Runs the given action in a context where key entry is disabled.
        /// </summary>
        void ExecuteInDisabledKeyEnterContext(System.Action action);

        void CloseStripeShoppingCart(IShoppingCartViewModel viewModel);
    }
}
