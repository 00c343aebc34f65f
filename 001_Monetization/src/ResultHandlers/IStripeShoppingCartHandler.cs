/*
 * Shopping cart callbacks fall into three groups: the pay buttons, the payment outcome, and the
 * PayPal tab opening and closing. A successful payment returns the payment info together with the
 * license key, while the failure callbacks carry no details.
 */
using Monetization.Payments;

namespace Monetization.ResultHandlers
{
    public interface IStripeShoppingCartHandler : ICloseHandler
    {
        void HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo);
        void HandlePayWithPayPalButtonClicked(IOffer offer);

        void HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo, string licenseKey);
        void HandlePaymentProcessFail();
        void HandleCardPreCheckFail();

        void HandlePayPalTabOpened(IPaymentInfo paymentInfo);
        void HandlePayPalTabClosed();
    }
}
