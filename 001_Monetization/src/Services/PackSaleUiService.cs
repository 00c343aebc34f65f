/*
 * Drives the pack sale UI. A container holds offer, discount offer, enter-key and waiting-key
 * children in one ContainerWindow; InitializeViewModels builds and binds these and must run first.
 * Each Show method switches the container to a child and opens it if hidden, while CloseEnterKey
 * and the close button close the whole container. The caller passes in the barrier, gift and
 * Stripe cart view models, which are wired to their handlers and opened through the navigator on
 * their own.
 */
using System;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services
{
    /// <summary>
    /// Shows the sale views in one container window; the barrier, gift and cart have windows of
    /// their own.
    /// </summary>
    public class PackSaleUiService : IPackSaleUiService, IPackSaleUiServiceSpy
    {
        private readonly IPackViewModelsFactory _viewModelsFactory;
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Null until InitializeViewModels runs; the Show, key and close methods all depend on it.
        /// </summary>
        private IPackStateViewModel _containerViewModel;
        private ContainerWindow _containerWindow;

        public PackSaleUiService(IPackViewModelsFactory viewModelsFactory, INavigator navigator, INotifyDialogShower dialogShower)
        {
            _viewModelsFactory = viewModelsFactory;
            _navigator = navigator;
            _dialogShower = dialogShower;
        }

        public IPackStateViewModel ContainerViewModel => _containerViewModel;

        public void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler)
        {
            _containerViewModel = _viewModelsFactory.CreatePackContainerViewModel();
            // Built right after the container, so SwitchTo is bound to this container instance.
            // The window starts out hidden.
            _containerWindow = new ContainerWindow(_navigator, _containerViewModel, _containerViewModel.SwitchTo);
            // All four children are assigned before any binding, because the bindings read them
            // back through these properties.
            _containerViewModel.OfferViewModel = _viewModelsFactory.CreateOfferViewModel();
            _containerViewModel.DiscountOfferViewModel = _viewModelsFactory.CreateDiscountOfferViewModel();
            _containerViewModel.EnterKeyViewModel = _viewModelsFactory.CreateEnterKeyViewModel();
            _containerViewModel.WaitingKeyViewModel = _viewModelsFactory.CreateWaitingKeyViewModel();

            ViewModelBindings.BindOffer(_containerViewModel.OfferViewModel, handler);
            // The regular offer and the discount offer are bound to one and the same offer result
            // handler.
            ViewModelBindings.BindOffer(_containerViewModel.DiscountOfferViewModel, handler);
            ViewModelBindings.BindEnterKey(_containerViewModel.EnterKeyViewModel, enterKeyHandler);
            // The window is closed first and the handler is told after, so HandleClose runs with
            // the container already closed.
            _containerViewModel.CloseClicked += () =>
            {
                _containerWindow.Close();
                handler.HandleClose();
            };
        }

        public void ShowStripeShoppingCart(IShoppingCartViewModel shoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler)
        {
            // Unlike the exit offer and Fvc super sale services, this one keeps no reference to
            // the cart it shows.
            ViewModelBindings.ShowShoppingCart(_navigator, shoppingCartViewModel, stripeShoppingCartHandler);
        }

        public void CloseStripeShoppingCart(IShoppingCartViewModel viewModel)
        {
            _navigator.Close(viewModel);
        }

        public void ShowBarrier(IBarrierViewModel barrierViewModel, IBarrierHandler handler)
        {
            // Handlers are added on every call. Passing the same view model twice makes each event
            // reach the handler twice.
            barrierViewModel.AcceptOfferPressed += handler.HandleAccept;
            // Close shuts the barrier window before HandleClose runs.
            barrierViewModel.ClosePressed += () =>
            {
                CloseBarrier(barrierViewModel);
                handler.HandleClose();
            };
            _navigator.Show(barrierViewModel);
            // HandleShown is called only after the navigator's Show call returns.
            handler.HandleShown();
        }

        public void CloseBarrier(IBarrierViewModel barrierViewModel)
        {
            _navigator.Close(barrierViewModel);
        }

        public void ShowGift(IGiftViewModel giftViewModel, IGiftHandler handler)
        {
            // Only Continue is wired here; the gift window closes only when someone calls
            // CloseGift.
            giftViewModel.ContinuePressed += handler.HandleContinue;
            _navigator.Show(giftViewModel);
            handler.HandleShown();
        }

        public void CloseGift(IGiftViewModel giftViewModel)
        {
            _navigator.Close(giftViewModel);
        }

        public void ShowOffer()
        {
            _containerWindow.Show(_containerViewModel.OfferViewModel);
        }

        public void ShowDiscountOffer()
        {
            _containerWindow.Show(_containerViewModel.DiscountOfferViewModel);
        }

        public void ShowEnterKey()
        {
            // Re-enables the field in case ShowEnterKeyInstalled disabled it earlier.
            _containerViewModel.EnterKeyViewModel.IsEnterKeyFieldDisabled = false;
            _containerWindow.Show(_containerViewModel.EnterKeyViewModel);
        }

        public void ShowWaitingKey()
        {
            _containerWindow.Show(_containerViewModel.WaitingKeyViewModel);
        }

        /// <summary>
        /// The received key goes into the enabled field, so it is checked as if typed.
        /// </summary>
        public void ShowReceivedKey(string key)
        {
            ShowEnterKey();
            // The key is set after ShowEnterKey, so it goes into a field that is already enabled.
            _containerViewModel.EnterKeyViewModel.Key = key;
        }

        /// <summary>
        /// The installed key is shown in a disabled field, so it is not sent for checking again.
        /// </summary>
        public void ShowEnterKeyInstalled(string key)
        {
            // The field is disabled and filled before the container switches to it.
            _containerViewModel.EnterKeyViewModel.IsEnterKeyFieldDisabled = true;
            _containerViewModel.EnterKeyViewModel.Key = key;
            _containerWindow.Show(_containerViewModel.EnterKeyViewModel);
        }

        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            _containerViewModel.EnterKeyViewModel.KeyValidationResult = keyValidationResult;
        }

        public void ExecuteInDisabledKeyEnterContext(Action action)
        {
            // Hands the enter-key view model and the action to ViewModelBindings.ExecuteDisabled.
            ViewModelBindings.ExecuteDisabled(_containerViewModel.EnterKeyViewModel, action);
        }

        public void ShowSuccessDialog()
        {
            _dialogShower.Show();
        }

        public void CloseEnterKey()
        {
            // Closes the whole container. The next Show call reopens it on the child it is given.
            _containerWindow.Close();
        }
    }
}
