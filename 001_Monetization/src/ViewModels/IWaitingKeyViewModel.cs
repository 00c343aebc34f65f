/*
 * Visibility-controlled view model that exposes two read-only texts for waiting on key activation.
 */
namespace Monetization.ViewModels
{
    public interface IWaitingKeyViewModel : IViewModelWithVisibility
    {
        string TryingToActivateText { get; }
        string KeyHasBeenSentText { get; }
    }
}
