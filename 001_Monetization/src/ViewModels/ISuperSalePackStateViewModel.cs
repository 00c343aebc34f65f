/*
 * Declares a super sale pack view model with a title, swappable offer and enter-key view models,
 * and a close command with a matching close event.
 */
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    public interface ISuperSalePackStateViewModel
    {
        event Action OnCloseClicked;

        string Title { get; }
        ISingleOfferViewModel OfferViewModel { get; set; }
        IEnterKeyViewModel EnterKeyViewModel { get; set; }

        ICommand CloseCommand { get; }

        /// <summary>
        /// Switches the displayed content to the given visibility-controlled view model.
        /// </summary>
        void SwitchTo(IViewModelWithVisibility viewModel);
    }
}
