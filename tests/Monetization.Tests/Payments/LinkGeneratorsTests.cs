/*
 * Checks the checkout URLs each link generator builds from a payment, and that generators refuse
 * products they do not know. The class is its own IEnvironmentProvider, so a test moves from
 * staging to production by setting _environment before generating again. PaymentFor adds one extra
 * item of 1.5 to a base price of 20, which is why links carry price=21.5. The "Settings"
 * collection keeps these tests from running in parallel with other tests in that collection that
 * change split-test settings.
 */
using System;
using System.Net.Http;
using Analytics;
using Common.Tools;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Tests.TestDoubles;
using SplitTesting.Tests;
using Xunit;

namespace Monetization.Tests.Payments
{
    [Collection("Settings")]
    public class LinkGeneratorsTests : IEnvironmentProvider
    {
        /// <summary>
        /// Fixed so expected URLs can embed it; it appears as referrer, session or passthrough
        /// depending on the generator.
        /// </summary>
        private static readonly Guid Session = new Guid("11111111-2222-3333-4444-555555555555");
        /// <summary>
        /// Tests start in staging; only some tests switch to production partway through.
        /// </summary>
        private ApplicationEnvironment _environment = ApplicationEnvironment.Staging;

        public ApplicationEnvironment GetEnvironment() => _environment;

        private static IPaymentInfo PaymentFor(Products product, decimal price = 20m)
        {
            // The extra item makes the total 20 + 1.5 = 21.5, the price in every expected link.
            var item = new AdditionalOfferItem(Products.Archives, OfferType.Actual, 1.5m);
            return new PaymentInfo(Session, new Offer(price, product, PackType.GoldPack, OfferType.Actual, Currency.Eur,
                additionalOfferItems: new IAdditionalOfferItem[] { item }));
        }

        [Fact]
        public void FacGeneratorsBuildOneStepAndTwoStepTestStoreLinks()
        {
            var oneStep = new FacFastSpringLinkGenerator().GenerateLinkFor(PaymentFor(Products.FacUnlimited));
            var twoStep = new FacFastspringWithPaypalLinkGenerator().GenerateLinkFor(PaymentFor(Products.Fac1Year));

            // The one-step generator uses the instant checkout path; the two-step one uses the
            // product page and appends mode=test.
            Assert.Equal("https://sites.fastspring.com/checkout/instant?product=dravotoaudioconverterinfinitepackunlimited"
                         + "&price=21.5&currency=EUR&referrer=" + Session + "&session=" + Session, oneStep);
            Assert.Equal("https://sites.fastspring.com/checkout/product?product=dravotoaudioconverterinfinitepack1yearppt"
                         + "&price=21.5&currency=EUR&referrer=" + Session + "&session=" + Session + "&mode=test", twoStep);
        }

        [Fact]
        public void FvcGeneratorGivesOnlyTheExitOfferItsDiscount()
        {
            // The store base comes from DefaultUriProvider, so the links start with the given
            // address.
            var generator = new FvcFastSpringLinkGenerator("DE", null, new DefaultUriProvider(new Uri("https://store.example/")));

            Assert.Equal("https://store.example/?product=fvc-pack-gold-month&country=DE&price=21.5&discount=0&session=" + Session,
                generator.GenerateLinkFor(PaymentFor(Products.FvcPackGoldMonth)));
            // The exit offer product gets discount=19 while the gold month product gets
            // discount=0.
            Assert.Contains("product=exit-from-payment-offer-fvc&country=DE&price=21.5&discount=19&",
                generator.GenerateLinkFor(PaymentFor(Products.ExitFromPaymentOfferFvc)));
        }

        [Fact]
        public void FvdGeneratorPicksStoreAndPromotionIdsBySplitTestGroup()
        {
            // Passing this lets the test's _environment field choose between test and live store.
            var generator = new FvdFastSpringContextualCommerceLinkGenerator("FR", null, this);
            var payment = PaymentFor(Products.FvdPremiumPackMonthlySubscriptionWithDiscountProduct);

            // In staging the link goes to the test store with the plain product.
            Assert.Equal("https://checkout.test.onfastspring.com/?product=fvd-premium-pack-subscription-1-month&country=FR"
                         + "&price=21.5&discount=0&session=" + Session, generator.GenerateLinkFor(payment));

            _environment = ApplicationEnvironment.Production;
            // The using block scopes the split-test group; in production with the group "Enabled"
            // the link goes to the live store and the product gains a promotion suffix.
            using (Setting.SplitTest<AdvancedCrossSaleSplitTest>("Enabled"))
            {
                Assert.StartsWith("https://checkout.onfastspring.com/?product=fvd-premium-pack-subscription-1-month-with-promotion&",
                    generator.GenerateLinkFor(payment));
            }
        }

        [Fact]
        public void PaddleGeneratorChoosesCheckoutByEnvironmentAndAddsMegaPackSubscriptionPrices()
        {
            // The fourth and fifth arguments are passed as null and a new HttpClient; prices come
            // from TestPrices.
            var generator = new PaddleLinkGenerator("GB", null, this, null, new HttpClient(), new TestPrices());

            // Staging goes to the sandbox host, with no period prices on the gold pack trial link.
            Assert.Equal("https://sandbox-pay.paddle.com/checkout/1677?quantity_variable=0&product=gold-pack-trial&country=GB"
                         + "&passthrough=" + Session, generator.GenerateLinkFor(PaymentFor(Products.GoldPackTrial)));

            _environment = ApplicationEnvironment.Production;
            // Production goes to the live host, and this mega pack subscription link adds first
            // and next period prices.
            Assert.Equal("https://pay.paddle.com/checkout/599767?quantity_variable=0&product=mega-pack-everywhere-long-period"
                         + "&country=GB&passthrough=" + Session + "&first_period_price=3&next_period_price=4",
                generator.GenerateLinkFor(PaymentFor(Products.MegaPackEverywhereLongPeriod)));
        }

        [Fact]
        public void UnknownProductsAreRefused()
        {
            var uriProvider = new DefaultUriProvider(new Uri("https://store.example/"));
            var error = PaymentFor(Products.Error);

            // The Error product throws InvalidOperationException in all five generators, even
            // Paddle built with a null HttpClient.
            Assert.Throws<InvalidOperationException>(() => new FacFastSpringLinkGenerator().GenerateLinkFor(error));
            Assert.Throws<InvalidOperationException>(() => new FacFastspringWithPaypalLinkGenerator().GenerateLinkFor(error));
            Assert.Throws<InvalidOperationException>(() => new FvcFastSpringLinkGenerator("DE", null, uriProvider).GenerateLinkFor(error));
            Assert.Throws<InvalidOperationException>(() => new FvdFastSpringContextualCommerceLinkGenerator("DE", null, this).GenerateLinkFor(error));
            Assert.Throws<InvalidOperationException>(() => new PaddleLinkGenerator("DE", null, this, null, null, new TestPrices()).GenerateLinkFor(error));
            // A real product outside a generator's own catalogue throws
            // ArgumentOutOfRangeException instead.
            Assert.Throws<ArgumentOutOfRangeException>(() => new FacFastSpringLinkGenerator().GenerateLinkFor(PaymentFor(Products.GoldPackTrial)));
            Assert.Throws<ArgumentOutOfRangeException>(() => new FvdFastSpringContextualCommerceLinkGenerator("DE", null, this)
                .GenerateLinkFor(PaymentFor(Products.GoldPackTrial)));
        }
    }
}
