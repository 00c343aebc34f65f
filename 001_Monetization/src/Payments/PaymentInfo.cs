/*
 * An immutable IPaymentInfo that pairs a payment session id with its offer, both set once in the
 * constructor.
 */
using System;

namespace Monetization.Payments
{
    public class PaymentInfo : IPaymentInfo
    {
        public PaymentInfo(Guid paymentSessionId, IOffer offer)
        {
            PaymentSessionId = paymentSessionId;
            Offer = offer;
        }

        public Guid PaymentSessionId { get; }
        public IOffer Offer { get; }
    }
}
