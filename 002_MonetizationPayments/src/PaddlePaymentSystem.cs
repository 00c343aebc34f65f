/*
 * Runs a web checkout in a fixed order: the payment link is generated first, so a failing
 * generator stops Pay before any analytics are sent; then the session is reported and the executor
 * opens the link.
 */
using System;
using Common.Tools;
using Common.Tools.Web;

namespace Monetization.Payments
{
    public class PaddlePaymentSystem : IPaymentSystem
    {
        private readonly IExecutor _executor;
        private readonly IUrlOpener _urlOpener;
        private readonly ILinkGenerator _linkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public PaddlePaymentSystem(ILinkGenerator linkGenerator, IExecutor executor, 
            IUrlOpener urlOpener, IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _linkGenerator = linkGenerator;
            _executor = executor;
            _urlOpener = urlOpener;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            var paymentLink = _linkGenerator.GenerateLinkFor(paymentInfo);

            // A null analytics sender is allowed and simply skips reporting; the link still opens.
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            _executor.Execute(() => _urlOpener.OpenUrl(new Uri(paymentLink)));                                
        }
    }
}
