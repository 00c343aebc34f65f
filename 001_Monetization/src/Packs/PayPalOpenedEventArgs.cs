/*
 * Event data with a single read-only IPaymentInfo, stored exactly as the constructor receives it.
 */
using System;
using Monetization.Payments;

namespace Monetization.Packs
{
    public class PayPalOpenedEventArgs : EventArgs
    {
        public PayPalOpenedEventArgs(IPaymentInfo paymentInfo)
        {
            PaymentInfo = paymentInfo;
        }

        public IPaymentInfo PaymentInfo { get; }
    }
}
