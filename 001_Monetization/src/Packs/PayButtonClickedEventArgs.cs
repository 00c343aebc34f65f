/*
 * Event data holding one IPaymentInfo, set once in the constructor and exposed read-only
 * afterwards.
 */
using System;
using Monetization.Payments;

namespace Monetization.Packs
{
    public class PayButtonClickedEventArgs : EventArgs
    {
        public PayButtonClickedEventArgs(IPaymentInfo paymentInfo)
        {
            PaymentInfo = paymentInfo;
        }

        public IPaymentInfo PaymentInfo { get; }
    }
}
