/*
 * Builds the already-have-key view model, wires its events to a result handler, and shows or
 * closes it through the navigator. InitializeViewModel must run before ShowEnterKey, CloseEnterKey
 * or ApplyKeyValidationResult, because those methods use the view model it stores.
 */
using Common.Services;
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.Services.TextProviders;
using Monetization.ViewModels;

namespace Monetization.Services
{
    public class AlreadyHaveKeyUiService : IAlreadyHaveKeyUiService, IAlreadyHaveKeyUiServiceSpy
    {
        private readonly INavigator _navigator;

        public AlreadyHaveKeyUiService(INavigator navigator)
        {
            _navigator = navigator;
        }

        /// <summary>
        /// Null until InitializeViewModel runs. A second call replaces it, and later show, close
        /// and result calls then act on the new view model only.
        /// </summary>
        public IAlreadyHaveKeyViewModel AlreadyHaveKeyViewModel { get; private set; }

        public void InitializeViewModel(IAlreadyHaveKeyTextProvider textProvider, IAlreadyHaveKeyResultHandler resultHandler)
        {
            var viewModel = new AlreadyHaveKeyViewModel(textProvider);
            // The key, accept and reactivate events go straight to the handler. Only cancel gets
            // extra handling.
            viewModel.OnKeyPropertyChanged += resultHandler.HandleKeyChanged;
            viewModel.OnAcceptButtonClicked += resultHandler.HandleEnteredKeyAccept;
            viewModel.OnReactivateLinkClicked += resultHandler.HandleReactivateKey;
            // On cancel, the view is closed before the handler is told, so the handler runs with
            // the view already closed.
            viewModel.OnCancel += () =>
            {
                CloseEnterKey();
                resultHandler.HandleCancel();
            };
            AlreadyHaveKeyViewModel = viewModel;
        }

        public void ShowEnterKey()
        {
            _navigator.Show(AlreadyHaveKeyViewModel);
        }

        public void CloseEnterKey()
        {
            _navigator.Close(AlreadyHaveKeyViewModel);
        }

        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            AlreadyHaveKeyViewModel.KeyValidationResult = keyValidationResult;
        }
    }
}
