/*
 * Checks that the FastSpring and Paddle payment systems both open the generated link, and that a
 * session is logged only when a sender is given. The class serves as its own ILinkGenerator
 * returning a fixed URL built from the product, and one TestHost fills the host roles, logs every
 * call and can act as the sender.
 */
using System;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Xunit;

namespace Monetization.Tests.Payments
{
    public class PaymentSystemsTests : ILinkGenerator
    {
        private readonly TestHost _host = new TestHost();

        public string GenerateLinkFor(IPaymentInfo paymentInfo) => "https://pay.example/checkout?x=1&product=" + paymentInfo.Offer.Product;

        private IPaymentSystem Create(string system, TestHost sender)
        {
            // _host fills two host slots; the last argument is the sender, which the second call
            // passes as null.
            return system == "FastSpring" ? (IPaymentSystem) new FastSpringSystem(_host, _host, this, sender) : new PaddlePaymentSystem(this, _host, _host, sender);
        }

        [Theory]
        [InlineData("FastSpring")]
        [InlineData("Paddle")]
        public void PayReportsTheSessionAndOpensTheLink(string system)
        {
            var session = Guid.NewGuid();
            var offer = new Offer(5m, Products.FvcPackGold, PackType.GoldPack, OfferType.Actual, Currency.Usd);

            Create(system, _host).Pay(new PaymentInfo(session, offer));
            Create(system, null).Pay(new PaymentInfo(session, offer));

            var opened = "open https://pay.example/checkout?x=1&product=FvcPackGold";
            // Two Pay calls give one "session" entry but two opens: without a sender nothing is
            // reported, yet the link still opens.
            Assert.Equal(new[] { "session " + session, opened, opened }, _host.Log);
        }
    }
}
