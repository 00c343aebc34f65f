using System;
using System.Net.Http;
using Analytics;
using Common.Tools;
using Common.Tools.Web;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Example
{
    /// <summary>
    /// Plays the host's part: hands the library its prices, executor, URL opener and analytics.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var pricesProvider = new HostPrices();
            var offers = new PackOffersFactory(pricesProvider).GetGoldPackOffers(pricesProvider);
            IOffer firstOffer = null;
            foreach (var offer in offers)
            {
                firstOffer = firstOffer ?? offer;
                Console.WriteLine("Offer: {0} {1} {2} {3}", offer.Product, offer.Type, offer.TotalPrice, offer.Currency.ToCurrencyCode());
            }

            var host = new Host();
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), firstOffer);
            var fastSpringLinkGenerator = new FvcFastSpringLinkGenerator("US", host, new DirectContextualCommerceUriProvider(host));
            new FastSpringSystem(host, host, fastSpringLinkGenerator, host).Pay(paymentInfo);
            var paddleLinkGenerator = new PaddleLinkGenerator("US", host, host, host, new HttpClient(), pricesProvider);
            new PaddlePaymentSystem(paddleLinkGenerator, host, host, host).Pay(paymentInfo);
        }

        private class Host : IExecutor, IUrlOpener, IWebPaymentAnalyticsSender, IEnvironmentProvider, IAnalytics
        {
            public void Execute(Action action) => action();
            public void OpenUrl(Uri url) => Console.WriteLine("Opening " + url);
            public void Send(Guid paymentSessionId) => Console.WriteLine("Payment session " + paymentSessionId);
            public ApplicationEnvironment GetEnvironment() => ApplicationEnvironment.Staging;
            public void HandleEvent(IEvent analyticsEvent) => Console.WriteLine("Event " + analyticsEvent.GetType().Name);
        }

        private class HostPrices : IOfferCurrencyProvider, ISubscriptionPricesProvider, ICrossedOutSubscriptionPricesProvider,
            IAdditionalItemPriceProvider
        {
            public Currency GetCurrency() => Currency.Usd;
            public decimal GetInitialShortPeriodPrice() => 9.95m;
            public decimal GetShortPeriodPrice() => 19.95m;
            public decimal GetInitialLongPeriodPrice() => 29.95m;
            public decimal GetLongPeriodPrice() => 39.95m;
            public decimal GetUnlimitedPeriodPrice() => 59.95m;
            public decimal GetCrossedOutShortPeriodPrice() => 24.95m;
            public decimal GetCrossedOutLongPeriodPrice() => 49.95m;
            public decimal GetCrossedOutUnlimitedPeriodPrice() => 99.95m;
            public decimal GetAdditionalItemPrice() => 0.5m;
        }
    }
}
