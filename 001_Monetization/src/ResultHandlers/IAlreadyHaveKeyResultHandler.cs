/*
 * Receives the already-have-key dialog's outcomes: key edits, key acceptance, cancel, and a
 * reactivation request.
 */
namespace Monetization.ResultHandlers
{
    public interface IAlreadyHaveKeyResultHandler
    {
        void HandleKeyChanged(string key);
        void HandleEnteredKeyAccept(string key);
        void HandleCancel();
        void HandleReactivateKey(string key);
    }
}
