/*
 * Event data that carries a payment's IPaymentInfo and its license key, both set by the
 * constructor and read-only afterwards.
 */
using System;
using Monetization.Payments;

namespace Monetization.Packs
{
    public class SuccessfulPaymentEventArgs : EventArgs
    {
        public SuccessfulPaymentEventArgs(IPaymentInfo paymentInfo, string licenseKey)
        {
            PaymentInfo = paymentInfo;
            LicenseKey = licenseKey;
        }

        public IPaymentInfo PaymentInfo { get; }
        public string LicenseKey { get; }
    }
}
