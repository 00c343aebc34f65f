/*
 * Barrier screen callbacks for accept and shown, plus the close callback inherited from
 * ICloseHandler.
 */
namespace Monetization.ResultHandlers
{
    public interface IBarrierHandler : ICloseHandler
    {
        void HandleAccept();
        void HandleShown();
    }
}
