/*
 * Offer screen callbacks: already-have-key, and paying for the chosen IOffer by PayPal or card.
 * Close is inherited.
 */
using Monetization.Payments;

namespace Monetization.ResultHandlers
{
    public interface IOfferResultHandler : ICloseHandler
    {
        void HandleAlreadyHaveKey();
        void HandlePayWithPayPal(IOffer offer);
        void HandlePayWithCard(IOffer offer);
    }
}
