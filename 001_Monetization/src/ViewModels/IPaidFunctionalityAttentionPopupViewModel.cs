using System;
using System.Windows.Input;
using Monetization.Services;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Two placements for the popup window, read through StartupLocation.
    /// </summary>
    public enum PaidFunctionalityAttentionPopupStartupLocation
    {
        Default,
        Custom
    }

    /// <summary>
    /// Show offer has only a command, while continue and close also have events, so only those two
    /// clicks reach listeners through this interface.
    /// </summary>
    public interface IPaidFunctionalityAttentionPopupViewModel
    {
        /// <summary>
        /// Provider with all necessary texts
        /// </summary>
        IPaidFunctionalityAttentionPopupTextProvider TextProvider { get; }
        /// <summary>
        /// Provider with all necessary thumbnails for popup
        /// </summary>
        IPaidFunctionalityAttentionPopupThumbnailProvider ThumbnailProvider { get; }
        /// <summary>
        /// Startup location for the popup window
        /// </summary>
        PaidFunctionalityAttentionPopupStartupLocation StartupLocation { get; }
        /// <summary>
        /// Raised when user click the continue button without show offer
        /// </summary>
        event Action ContinueButtonClicked;
        /// <summary>
        /// Raised when user close the popup
        /// </summary>
        event Action CloseButtonClicked;
        /// <summary>
        /// Command raising when user clicked the 'show offer' button
        /// </summary>
        ICommand ShowOfferCommand { get; }
        /// <summary>
        /// Command raising when user clicked the 'continue' button
        /// </summary>
        ICommand ContinueCommand { get; }
        /// <summary>
        /// Command raising when user close the popup
        /// </summary>
        ICommand CloseCommand { get; }
    }
}
