/*
 * Runs the super sale pack UI. A container holds offer and enter-key children in one
 * ContainerWindow, built and bound by InitializeViewModels, which must run before the other
 * methods. Each Show method switches the container to a child and opens it if hidden, while
 * CloseEnterKey and the close button close the whole container. No waiting-key or discount view is
 * created here, and there is no received-key method.
 */
using System;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    /// <summary>
    /// Has no cart of its own: ShoppingCartViewModel stays null unless FvcSuperSalePackUiService
    /// shows one.
    /// </summary>
    public class FvdSuperSalePackUiService : IFvdSuperSalePackUiService, ISuperSalePackUiServiceSpy
    {
        private readonly ISuperSalePackViewModelsFactory _viewModelsFactory;
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Null until InitializeViewModels runs; every Show, key and close method reads it.
        /// </summary>
        private ISuperSalePackStateViewModel _containerViewModel;
        private ContainerWindow _containerWindow;

        public FvdSuperSalePackUiService(ISuperSalePackViewModelsFactory viewModelsFactory, INavigator navigator, INotifyDialogShower dialogShower)
        {
            _viewModelsFactory = viewModelsFactory;
            _navigator = navigator;
            _dialogShower = dialogShower;
        }

        public ISuperSalePackStateViewModel ContainerViewModel => _containerViewModel;

        public IShoppingCartViewModel ShoppingCartViewModel { get; protected set; }

        public void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler)
        {
            _containerViewModel = _viewModelsFactory.CreatePackContainerViewModel();
            // Built right after the container, so SwitchTo is bound to this container instance.
            // The window starts out hidden.
            _containerWindow = new ContainerWindow(_navigator, _containerViewModel, _containerViewModel.SwitchTo);
            _containerViewModel.OfferViewModel = _viewModelsFactory.CreateOfferViewModel();
            _containerViewModel.EnterKeyViewModel = _viewModelsFactory.CreateEnterKeyViewModel();

            // The children are assigned before binding, because the bindings read them back
            // through these properties.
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
