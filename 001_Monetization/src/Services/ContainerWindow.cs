using System;
using Common.Services;
using Monetization.ViewModels;

namespace Monetization.Services
{
    /// <summary>
    /// The window of a UI service's container view model: shown by the navigator with the first
    /// child, then switched between children until it is closed.
    /// </summary>
    internal class ContainerWindow
    {
        private readonly INavigator _navigator;
        private readonly object _containerViewModel;
        private readonly Action<IViewModelWithVisibility> _switchTo;
        private bool _isShown;

        public ContainerWindow(INavigator navigator, object containerViewModel, Action<IViewModelWithVisibility> switchTo)
        {
            _navigator = navigator;
            _containerViewModel = containerViewModel;
            _switchTo = switchTo;
        }

        public void Show(IViewModelWithVisibility viewModel)
        {
            _switchTo(viewModel);
            if (!_isShown)
            {
                _navigator.Show(_containerViewModel);
                _isShown = true;
            }
        }

        public void Close()
        {
            if (_isShown)
            {
                _navigator.Close(_containerViewModel);
                _isShown = false;
            }
        }
    }
}
