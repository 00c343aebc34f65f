/*
 * Runs the exit offer sale UI. A container view model holds offer, enter-key and waiting-key
 * children, shown in one ContainerWindow; a Stripe cart opens in its own navigator window, and a
 * success dialog is shown separately. InitializeViewModels must run first: it builds the children
 * from the factory, binds them to the result handlers and wires the close button. Each Show method
 * switches the container to a child and opens the window only if it is hidden. CloseEnterKey and
 * the close button both close the whole container.
 */
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    public class ExitOfferSaleUiService : IExitOfferSaleUiService, IExitOfferSaleUiServiceSpy
    {
        private readonly IExitOfferSaleViewModelsFactory _viewModelsFactory;
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Null until InitializeViewModels runs. Every Show, key and close method goes through it
        /// or through the window built from it.
        /// </summary>
        private IExitOfferStateViewModel _containerViewModel;
        /// <summary>
        /// Remembers the last cart passed to ShowStripeShoppingCart; CloseStripeShoppingCart leaves
        /// this reference in place.
        /// </summary>
        private IShoppingCartViewModel _shoppingCartViewModel;
        private ContainerWindow _containerWindow;

        public ExitOfferSaleUiService(IExitOfferSaleViewModelsFactory viewModelsFactory, INavigator navigator, INotifyDialogShower dialogShower)
        {
            _viewModelsFactory = viewModelsFactory;
            _navigator = navigator;
            _dialogShower = dialogShower;
        }

        public IExitOfferStateViewModel ContainerViewModel => _containerViewModel;

        public IShoppingCartViewModel ShoppingCartViewModel => _shoppingCartViewModel;

        public void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler)
        {
            _containerViewModel = _viewModelsFactory.CreatePackContainerViewModel();
            // Built right after the container, so SwitchTo is bound to this container instance.
            // The window starts out hidden.
            _containerWindow = new ContainerWindow(_navigator, _containerViewModel, _containerViewModel.SwitchTo);
            // The children are assigned before binding, because the binding calls read them back
            // through these properties.
            _containerViewModel.OfferViewModel = _viewModelsFactory.CreateOfferViewModel();
            _containerViewModel.EnterKeyViewModel = _viewModelsFactory.CreateEnterKeyViewModel();
            _containerViewModel.WaitingKeyViewModel = _viewModelsFactory.CreateWaitingKeyViewModel();

            ViewModelBindings.BindOffer(_containerViewModel.OfferViewModel, handler);
            ViewModelBindings.BindEnterKey(_containerViewModel.EnterKeyViewModel, enterKeyHandler);
            // The window is closed first and the handler is told after, so HandleClose runs with
            // the container already closed.
            _containerViewModel.OnCloseClicked += () =>
            {
                _containerWindow.Close();
                handler.HandleClose();
            };
        }

        public void ShowOffer()
        {
            _containerWindow.Show(_containerViewModel.OfferViewModel);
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
            // The key is set after ShowEnterKey, so it lands in a field that has already been
            // enabled.
            _containerViewModel.EnterKeyViewModel.Key = key;
        }

        /// <summary>
        /// The installed key is shown in a disabled field, so it is not sent for checking again.
        /// </summary>
        public void ShowEnterKeyInstalled(string key)
        {
            // The field is disabled and filled before the switch, so the enter-key view appears
            // already read-only and showing the key.
            _containerViewModel.EnterKeyViewModel.IsEnterKeyFieldDisabled = true;
            _containerViewModel.EnterKeyViewModel.Key = key;
            _containerWindow.Show(_containerViewModel.EnterKeyViewModel);
        }

        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            _containerViewModel.EnterKeyViewModel.KeyValidationResult = keyValidationResult;
        }

        public void ShowSuccessDialog()
        {
            _dialogShower.Show();
        }

        public void CloseEnterKey()
        {
            // Closes the whole container, not only the enter-key view. The next Show call reopens
            // it with whichever child is chosen then.
            _containerWindow.Close();
        }

        public void ShowStripeShoppingCart(IShoppingCartViewModel shoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler)
        {
            _shoppingCartViewModel = shoppingCartViewModel;
            // The cart opens through the navigator as a window separate from the container.
            ViewModelBindings.ShowShoppingCart(_navigator, shoppingCartViewModel, stripeShoppingCartHandler);
        }

        public void CloseStripeShoppingCart(IShoppingCartViewModel viewModel)
        {
            // Closes only the given cart. The stored ShoppingCartViewModel still points to the
            // last cart shown.
            _navigator.Close(viewModel);
        }
    }
}
