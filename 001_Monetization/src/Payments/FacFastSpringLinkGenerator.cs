/*
 * Turns a payment session's offer into a one-step FastSpring payment link. The offer's product is
 * mapped to a fixed FastSpring product id. The payment is created with the offer's total price,
 * its currency code and the session id as text, and is given the session GUID before the link is
 * generated.
 */
using System;

namespace Monetization.Payments
{
    public class FacFastSpringLinkGenerator : ILinkGenerator
    {
        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            var webPayment = FastSpringPayment.CreateOneStepPayment(GetProductId(paymentInfo.Offer.Product), null, paymentInfo.Offer.TotalPrice, paymentInfo.PaymentSessionId.ToString(), paymentInfo.Offer.Currency.ToCurrencyCode());
            webPayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return webPayment.GenerateLink();
        }

        private static string GetProductId(Products product)
        {
            switch (product)
            {
                case Products.FacUnlimited:
                    return "dravotoaudioconverterinfinitepackunlimited";
                case Products.Fac1Year:
                    return "dravotoaudioconverterinfinitepack1year";
                // Products.Error and any product without a case both throw, so each new sellable
                // product needs a case here.
                case Products.Error:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
