using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    /// <summary>
    /// View model, handling available windows management for exit offer UI and preserving current sale state
    /// </summary>
    public interface IExitOfferStateViewModel
    {
        /// <summary>
        /// Close is raised as OnCloseClicked here but as CloseClicked on IPackStateViewModel.
        /// </summary>
        event Action OnCloseClicked;

        string Title { get; }

        ISingleOfferViewModel OfferViewModel { get; set; }

        IEnterKeyViewModel EnterKeyViewModel { get; set; }

        IWaitingKeyViewModel WaitingKeyViewModel { get; set; }

        ICommand CloseCommand { get; }

        bool IsCloseButtonVisible { get; set; }

        /// <summary>
        /// Takes any view model with visibility, not only the three child properties.
        /// </summary>
        void SwitchTo(IViewModelWithVisibility viewModel);
    }
}
