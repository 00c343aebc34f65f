/*
 * Backs the waiting-for-key panel: two texts read once from the provider at construction, and a
 * visibility flag that SwitchTo toggles with change notification.
 */
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    public class WaitingKeyViewModel : ViewModelBase, IWaitingKeyViewModel
    {
        private bool _isVisible;

        /// <summary>
        /// With no text provider both texts stay null.
        /// </summary>
        public WaitingKeyViewModel(IWaitingKeyTextProvider textProvider)
        {
            TryingToActivateText = textProvider?.TryingToActivateText;
            KeyHasBeenSentText = textProvider?.KeyHasBeenSentText;
        }

        /// <summary>
        /// Getter-only and filled in once, so a later change in the provider does not reach the
        /// panel.
        /// </summary>
        public string TryingToActivateText { get; }
        public string KeyHasBeenSentText { get; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { Set(ref _isVisible, value); }
        }
    }
}
