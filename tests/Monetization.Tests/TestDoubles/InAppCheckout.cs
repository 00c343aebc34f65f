using System;
using Monetization.Payments;
using Monetization.Services.InApp;

namespace Monetization.Tests.TestDoubles
{
    /// <summary>
    /// The host's in-app checkout window: it opens unless Opens is cleared, and its payment page is
    /// detected as paid when Pays is set.
    /// </summary>
    internal class InAppCheckout : IPaymentSystem, IPaymentSystemWithResult, IInAppSuccessfulPaymentDetector
    {
        private readonly TestHost _host;
        public bool Opens = true;
        public bool Pays;

        public InAppCheckout(TestHost host)
        {
            _host = host;
        }

        public bool SuccessfulPaymentDetected { get; private set; }
        public event Action SuccessfulPaymentDetectedEvent;

        public void Pay(IPaymentInfo paymentInfo)
        {
            _host.Log.Add("pay inapp " + paymentInfo.Offer.Product);
            SuccessfulPaymentDetected = Pays;
            if (Pays)
            {
                SuccessfulPaymentDetectedEvent?.Invoke();
            }
        }

        public void Pay(IPaymentInfo paymentInfo, out bool result)
        {
            Pay(paymentInfo);
            result = Opens;
        }

        public void HandleLinkLoaded(Uri loadedPageUri) { }
        public void HandleInAppLoaded() { }
    }
}
