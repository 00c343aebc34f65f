using System;
using System.Collections.Generic;
using Common.Tools;
using Common.Tools.Web;
using Monetization.Payments;
using Xunit;

namespace Monetization.Tests.Payments
{
    public class PaymentSystemsTests : IExecutor, IUrlOpener, IWebPaymentAnalyticsSender, ILinkGenerator
    {
        private readonly List<string> _calls = new List<string>();

        public void Execute(Action action)
        {
            _calls.Add("execute");
            action();
        }

        public void OpenUrl(Uri url) => _calls.Add("open " + url);
        public void Send(Guid paymentSessionId) => _calls.Add("session " + paymentSessionId);
        public string GenerateLinkFor(IPaymentInfo paymentInfo) => "https://pay.example/checkout?x=1&product=" + paymentInfo.Offer.Product;

        private IPaymentSystem Create(string system, IWebPaymentAnalyticsSender sender)
        {
            return system == "FastSpring" ? (IPaymentSystem) new FastSpringSystem(this, this, this, sender) : new PaddlePaymentSystem(this, this, this, sender);
        }

        [Theory]
        [InlineData("FastSpring")]
        [InlineData("Paddle")]
        public void PayReportsTheSessionAndOpensTheLinkThroughTheExecutor(string system)
        {
            var session = Guid.NewGuid();
            var offer = new Offer(5m, Products.FvcPackGold, PackType.GoldPack, OfferType.Actual, Currency.Usd);

            Create(system, this).Pay(new PaymentInfo(session, offer));
            Create(system, null).Pay(new PaymentInfo(session, offer));

            var opened = "open https://pay.example/checkout?x=1&product=FvcPackGold";
            Assert.Equal(new[] { "session " + session, "execute", opened, "execute", opened }, _calls);
        }
    }
}
