/*
 * Single close callback shared by the barrier, enter-key, offer and shopping cart handlers.
 */
namespace Monetization.ResultHandlers
{
    public interface ICloseHandler
    {
        void HandleClose();
    }
}
