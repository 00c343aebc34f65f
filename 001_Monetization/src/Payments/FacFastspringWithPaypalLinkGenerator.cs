/*
 * Follows the same flow as the one-step FastSpring generator but goes through
 * CreateTwoStepTestStorePayment, with its own product ids for the same two products. The session
 * id goes in twice: as text at creation and as a GUID before GenerateLink.
 */
using System;

namespace Monetization.Payments
{
    public class FacFastspringWithPaypalLinkGenerator : ILinkGenerator
    {
        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            var webPayment = FastSpringPayment.CreateTwoStepTestStorePayment(GetProductId(paymentInfo.Offer.Product), null, paymentInfo.Offer.TotalPrice, paymentInfo.PaymentSessionId.ToString(), paymentInfo.Offer.Currency.ToCurrencyCode());
            webPayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return webPayment.GenerateLink();
        }

        private static string GetProductId(Products product)
        {
            switch (product)
            {
                case Products.FacUnlimited:
                    return "dravotoaudioconverterinfinitepackunlimitedppt";
                case Products.Fac1Year:
                    return "dravotoaudioconverterinfinitepack1yearppt";
                // Error and unlisted products throw, so only the two listed products can get a
                // link.
                case Products.Error:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
