/*
 * Builds a Paddle checkout link for a payment session. Each call picks a default checkout URI by
 * environment, wraps it in a DefaultUriProvider and maps the product to its canonical id. It hands
 * these to a PaddlePayment together with the injected analytics sender, analytics, HTTP client and
 * country. For the two MegaPackEverywhere subscription products it also attaches a
 * PaddleAdvancedSubscription holding first- and next-period prices from the injected price
 * provider; other products get null. The session GUID is set on the payment before its link is
 * generated.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Net.Http;
using Analytics;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public class PaddleLinkGenerator : ILinkGenerator
    {
        private readonly string _country;
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        private readonly IEnvironmentProvider _environmentProvider;
        private readonly IAnalytics _analytics;
        private readonly HttpClient _httpClient;
        private readonly ISubscriptionPricesProvider _pricesProvider;

        /// <summary>
        /// Chosen only when the environment provider reports Production; every other environment
        /// gets the staging string.
        /// </summary>
        private readonly string _defaultProductionUriString = "https://pay.paddle.com/checkout/599767?quantity_variable=0";

        private readonly string _defaultStagingUriString = "https://sandbox-pay.paddle.com/checkout/1677?quantity_variable=0";
        
        public PaddleLinkGenerator(
            string country, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IEnvironmentProvider environmentProvider, IAnalytics analytics, HttpClient httpClient,
            ISubscriptionPricesProvider pricesProvider)
        {
            _country = country;
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _environmentProvider = environmentProvider;
            _analytics = analytics;
            _httpClient = httpClient;
            _pricesProvider = pricesProvider;
        }

        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            var defaultUri = new Uri(_environmentProvider.GetEnvironment() == ApplicationEnvironment.Production ? _defaultProductionUriString : _defaultStagingUriString);
            var uriProvider = new DefaultUriProvider(defaultUri);

            var product = paymentInfo.Offer.Product;

            // Null for every product except the two MegaPackEverywhere subscriptions;
            // PaddlePayment receives it unchanged.
            IAdvancedSubscription advancedSubscription = GetAdvancedSubscription(paymentInfo);
            
            var webPayment = new PaddlePayment(_webPaymentAnalyticsSender, _environmentProvider,
                OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(product), _country, uriProvider,
                _analytics, _httpClient, advancedSubscription);
            // The session GUID is set after construction and before GenerateLink.
            webPayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return webPayment.GenerateLink();
        }

        /// <summary>
        /// Prices are read from the injected provider on each call, not from the offer. For
        /// MegaPackEverywhereLongPeriod this supplies the long regular price that the offer factory
        /// left as 0.
        /// </summary>
        private IAdvancedSubscription GetAdvancedSubscription(
            IPaymentInfo paymentInfo)
        {
            switch (paymentInfo.Offer.Product)
            {
                case Products.MegaPackEverywhereShortPeriod:
                    return new PaddleAdvancedSubscription
                    {
                        FirstPeriodPrice = _pricesProvider.GetInitialShortPeriodPrice(),
                        NextPeriodPrice = _pricesProvider.GetShortPeriodPrice()
                    };
                case Products.MegaPackEverywhereLongPeriod:
                    return new PaddleAdvancedSubscription
                    {
                        FirstPeriodPrice = _pricesProvider.GetInitialLongPeriodPrice(),
                        NextPeriodPrice = _pricesProvider.GetLongPeriodPrice()
                    };
                default:
                    return null;
            }
        }
    }
}
