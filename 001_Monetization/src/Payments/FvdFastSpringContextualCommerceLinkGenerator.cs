/*
 * Builds direct contextual-commerce payment links for the Fvd products. Each call creates a
 * DirectContextualCommercePayment from the offer's total price, a product id from a local switch,
 * the stored country and a zero discount, plus a DirectContextualCommerceUriProvider made from the
 * injected environment provider. The session GUID is set on the payment before its link is
 * generated. For the two discounted subscription products, the id is picked at call time from the
 * AdvancedCrossSaleSplitTest group, so one product can map to two different ids.
 */
using System;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Payments
{
    public class FvdFastSpringContextualCommerceLinkGenerator : ILinkGenerator
    {
        private readonly string _country;
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        private readonly IEnvironmentProvider _environmentProvider;

        public FvdFastSpringContextualCommerceLinkGenerator(string country, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IEnvironmentProvider environmentProvider)
        {
            _country = country;
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _environmentProvider = environmentProvider;
        }

        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            // A new URI provider is built on every call from the injected environment provider,
            // and the discount argument is always 0 here.
            var directContextualCommercePayment = new DirectContextualCommercePayment(
                _webPaymentAnalyticsSender, paymentInfo.Offer.TotalPrice,
                new DirectContextualCommerceUriProvider(_environmentProvider), GetProductId(paymentInfo.Offer.Product), _country, 0);
            directContextualCommercePayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return directContextualCommercePayment.GenerateLink();
        }

        private static string GetProductId(Products product)
        {
            switch (product)
            {
                // These three products all produce the same product id.
                case Products.FvdDiscountedWebPack:
                case Products.GoldPackDiscount:
                case Products.FvdEcommerceAllOffersDiscount:
                    return "premiumpacksale";
                case Products.FvdUnlimited:
                    return "dravotovideodownloaderpremiumpackunlimited";
                case Products.Fvd1Year:
                    return "dravotovideodownloaderpremiumpack1year";
                case Products.FvdMp3PackUnlimited:
                    return "premiumconversionunlimited";
                case Products.Mp3Pack1Year:
                    return "premiumconversion1year";
                case Products.FvdWebPackUnlimited:
                    return "fvdpremiumpackunlimited";
                case Products.WebPack1Year:
                    return "fvdpremiumpack1year";
                case Products.WebPackLifetime:
                    return "fvdpremiumpack";
                case Products.FvdRemoveBrandingPack1Month:
                    return "dravotovideodownloaderremovebranding1month";
                case Products.FvdPremiumPackShortSubscription:
                    return "dravotovideodownloaderpremiumpack1month";
                // The split-test group is read on each call, not stored, so the id follows
                // whatever group is current at link time.
                case Products.FvdPremiumPackMonthlySubscriptionWithDiscountProduct:
                    return IsAdvancedCrossSaleEnabled()
                        ? "fvd-premium-pack-subscription-1-month-with-promotion"
                        : "fvd-premium-pack-subscription-1-month";
                case Products.FvdPremiumPackHalfYearSubscriptionWithDiscountProduct:
                    return IsAdvancedCrossSaleEnabled()
                        ? "fvd-premium-pack-subscription-6-months-with-promotion"
                        : "fvd-premium-pack-subscription-6-months";
                case Products.Error:
                    throw new InvalidOperationException("Unknown product");
                // Any product without a case throws, including the pack products built by
                // PackOffersFactoryWithTrial.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Only the Enabled group counts; every other group returns false.
        /// </summary>
        private static bool IsAdvancedCrossSaleEnabled()
        {
            return SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>() == AdvancedCrossSaleSplitTest.Groups.Enabled;
        }
    }
}
