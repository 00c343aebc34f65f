/*
 * Texts shown while waiting for a key: trying to activate, and key sent.
 */
namespace Monetization.Services.TextProviders
{
    public interface IWaitingKeyTextProvider
    {
        string TryingToActivateText { get;}
        string KeyHasBeenSentText { get; }
    }
}
