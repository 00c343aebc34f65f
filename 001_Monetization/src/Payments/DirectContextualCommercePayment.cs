/*
 * Builds a FastSpring contextual commerce checkout link. The product, country, total price and
 * discount are fixed at construction, and the session id is set later.
 */
using System;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using static Monetization.Payments.CheckoutLink;

namespace Monetization.Payments
{
    /// <summary>
    /// A FastSpring contextual commerce checkout of one product at the given total price.
    /// </summary>
    public class DirectContextualCommercePayment
    {
        private readonly decimal _totalPrice;
        private readonly IUriProvider _uriProvider;
        private readonly string _productId;
        private readonly string _country;
        private readonly decimal _discount;
        /// <summary>
        /// Set only by SetPaymentSessionGuid. Call it before GenerateLink, because the session
        /// parameter is written into every link.
        /// </summary>
        private Guid _paymentSessionGuid;

        public DirectContextualCommercePayment(IWebPaymentAnalyticsSender webPaymentAnalyticsSender, decimal totalPrice,
            IUriProvider uriProvider, string productId, string country, decimal discount)
        {
            _totalPrice = totalPrice;
            _uriProvider = uriProvider;
            _productId = productId;
            _country = country;
            _discount = discount;
        }

        public void SetPaymentSessionGuid(Guid paymentSessionGuid)
        {
            _paymentSessionGuid = paymentSessionGuid;
        }

        public string GenerateLink()
        {
            // The root URI is requested from the provider on each call, and a null product or
            // country is left out. Decimals are written invariantly, so 1234.5m gives
            // price=1234.5.
            return Build(_uriProvider.GetUri(),
                Parameter("product", _productId),
                Parameter("country", _country),
                Parameter("price", _totalPrice),
                Parameter("discount", _discount),
                Parameter("session", _paymentSessionGuid));
        }
    }
}
