/*
 * Gift screen callbacks for shown and continue; unlike the other handlers, it has no close.
 */
namespace Monetization.ResultHandlers
{
    public interface IGiftHandler
    {
        void HandleContinue();
        void HandleShown();
    }
}
