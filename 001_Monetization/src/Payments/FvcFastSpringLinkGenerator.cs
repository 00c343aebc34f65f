/*
 * Builds a direct contextual-commerce payment link from the offer. The total price, the canonical
 * id from OfferNameToCanonicalProductIdMapping, the country and the injected URI provider and
 * analytics sender all go into a DirectContextualCommercePayment. That payment gets the session
 * GUID and then produces the link.
 */
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Monetization.Payments
{
    public class FvcFastSpringLinkGenerator : ILinkGenerator
    {
        private readonly string _country;
        private readonly Common.Tools.IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        private readonly IUriProvider _contextualCommerceUriProvider;

        public FvcFastSpringLinkGenerator(
            string country,
            Common.Tools.IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            IUriProvider contextualCommerceUriProvider)
        {
            _country = country;
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _contextualCommerceUriProvider = contextualCommerceUriProvider;
        }

        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            var directContextualCommercePayment = new DirectContextualCommercePayment(
                _webPaymentAnalyticsSender, paymentInfo.Offer.TotalPrice,
                _contextualCommerceUriProvider, OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(paymentInfo.Offer.Product), _country,
                GetDiscountAmountForProduct(paymentInfo.Offer.Product));
            directContextualCommercePayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return directContextualCommercePayment.GenerateLink();
        }

        /// <summary>
        /// Only Products.ExitFromPaymentOfferFvc gets a discount amount: 19 for that product and 0
        /// for every other. The value is the last DirectContextualCommercePayment constructor
        /// argument.
        /// </summary>
        private decimal GetDiscountAmountForProduct(Products product)
        {
            return product == Products.ExitFromPaymentOfferFvc ? 19m : 0m;
        }
    }
}
