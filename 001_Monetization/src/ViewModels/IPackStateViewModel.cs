/*
 * Container for a pack sale's screens. It holds the offer, discount offer, enter-key and
 * waiting-key view models, and SwitchTo takes the one to move to. It also exposes the title,
 * design, close command and CloseClicked event. Its flags cover close button visibility, the
 * enabled state and the animal.
 */
using System;
using System.Windows.Input;
using Monetization.Model;

namespace Monetization.ViewModels
{
    /// <summary>
    /// View model, handling available windows management for UI and preserving current sale state
    /// </summary>
    public interface IPackStateViewModel
    {
        string Title { get; }

        OfferDesign OfferDesign { get; }

        IOfferViewModel OfferViewModel { get; set; }

        IDiscountOfferViewModel DiscountOfferViewModel { get; set; }

        IEnterKeyViewModel EnterKeyViewModel { get; set; }

        IWaitingKeyViewModel WaitingKeyViewModel { get; set; }

        ICommand CloseCommand { get; }

        /// <summary>
        /// The offer, discount offer and enter-key screens implement IViewModelWithVisibility,
        /// which is the type SwitchTo accepts.
        /// </summary>
        void SwitchTo(IViewModelWithVisibility viewModel);

        bool IsAnimalVisible { get; }

        bool IsCloseButtonVisible { get; set; }

        bool IsEnabled { get; set; }

        event Action CloseClicked;
    }
}
