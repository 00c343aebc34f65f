/*
 * Builds a Paddle checkout link from a product id, a country, the payment session guid and,
 * optionally, an advanced subscription's period prices. The constructor keeps only the product id,
 * country, URI provider and subscription. The session guid is set afterwards through
 * SetPaymentSessionGuid, so that call must come before GenerateLink for the link to carry the
 * session.
 */
using System;
using System.Net.Http;
using Analytics;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using static Monetization.Payments.CheckoutLink;

namespace Monetization.Payments
{
    /// <summary>
    /// A Paddle checkout of one product; an advanced subscription adds its first and next period
    /// prices.
    /// </summary>
    public class PaddlePayment
    {
        private readonly string _productId;
        private readonly string _country;
        private readonly IUriProvider _uriProvider;
        private readonly IAdvancedSubscription _advancedSubscription;
        /// <summary>
        /// Not readonly, because SetPaymentSessionGuid assigns it after construction. GenerateLink
        /// reads it at call time, so a later SetPaymentSessionGuid changes the links generated
        /// after it.
        /// </summary>
        private Guid _paymentSessionGuid;

        public PaddlePayment(IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IEnvironmentProvider environmentProvider,
            string productId, string country, IUriProvider uriProvider, IAnalytics analytics, HttpClient httpClient,
            IAdvancedSubscription advancedSubscription)
        {
            _productId = productId;
            _country = country;
            _uriProvider = uriProvider;
            _advancedSubscription = advancedSubscription;
        }

        public void SetPaymentSessionGuid(Guid paymentSessionGuid)
        {
            _paymentSessionGuid = paymentSessionGuid;
        }

        public string GenerateLink()
        {
            // The base URI is fetched anew on every call. With no advanced subscription, both
            // period price values passed here are null.
            return Build(_uriProvider.GetUri(),
                Parameter("product", _productId),
                Parameter("country", _country),
                Parameter("passthrough", _paymentSessionGuid),
                Parameter("first_period_price", _advancedSubscription?.FirstPeriodPrice),
                Parameter("next_period_price", _advancedSubscription?.NextPeriodPrice));
        }
    }
}
