/*
 * Starts a web checkout: builds a payment link, reports the payment session to analytics if a
 * sender was supplied, then has the executor open the link.
 */
using System;
using Common.Tools;
using Common.Tools.Web;

namespace Monetization.Payments
{
    public class FastSpringSystem : IPaymentSystem
    {
        private readonly IExecutor _executor;
        private readonly IUrlOpener _urlOpener;
        private readonly ILinkGenerator _linkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public FastSpringSystem(IExecutor executor, IUrlOpener urlOpener, ILinkGenerator linkGenerator,
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _executor = executor;
            _urlOpener = urlOpener;
            _linkGenerator = linkGenerator;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            string paymentLink = _linkGenerator.GenerateLinkFor(paymentInfo);

            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            // The Uri is built inside the lambda, so a link that is not a valid absolute URI
            // throws wherever the executor runs it, not in Pay.
            _executor.Execute(() => _urlOpener.OpenUrl(new Uri(paymentLink)));
        }
    } 
}
