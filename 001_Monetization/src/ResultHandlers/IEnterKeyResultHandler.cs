/*
 * Enter-key screen callbacks: key edits, key acceptance, and the get-key, reactivate and free-key
 * links. Close comes from ICloseHandler.
 */
namespace Monetization.ResultHandlers
{
    public interface IEnterKeyResultHandler : ICloseHandler
    {
        void HandleKeyChanged(string key);
        void HandleEnteredKeyAccept(string key);
        void HandleGetKeyLink();
        void HandleReactivateKeyLink(string key);
        void HandleGetFreeKeyLink(string key);
    }
}
