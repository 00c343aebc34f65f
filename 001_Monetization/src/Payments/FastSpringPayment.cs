/*
 * Builds a classic FastSpring checkout link. The private constructor leaves the two factory
 * methods as the only ways to create one, and each fixes the page root and mode. Callers set the
 * session id, then call GenerateLink.
 */
using System;
using static Monetization.Payments.CheckoutLink;

namespace Monetization.Payments
{
    /// <summary>
    /// A classic FastSpring store checkout: one step goes straight to the order page, two steps
    /// show the product page of the test store first.
    /// </summary>
    public class FastSpringPayment
    {
        private const string OneStepUriString = "https://sites.fastspring.com/checkout/instant";
        private const string TwoStepUriString = "https://sites.fastspring.com/checkout/product";

        private readonly Uri _uri;
        private readonly string _productId;
        private readonly string _country;
        private readonly decimal _price;
        private readonly string _referrer;
        private readonly string _currencyCode;
        /// <summary>
        /// Null for one-step payments, so Build drops the mode parameter, while two-step payments
        /// send mode=test.
        /// </summary>
        private readonly string _mode;
        private Guid _paymentSessionGuid;

        private FastSpringPayment(Uri uri, string productId, string country, decimal price, string referrer,
            string currencyCode, string mode)
        {
            _uri = uri;
            _productId = productId;
            _country = country;
            _price = price;
            _referrer = referrer;
            _currencyCode = currencyCode;
            _mode = mode;
        }

        public static FastSpringPayment CreateOneStepPayment(string productId, string country, decimal price, string referrer,
            string currencyCode)
        {
            return new FastSpringPayment(new Uri(OneStepUriString), productId, country, price, referrer, currencyCode, null);
        }

        public static FastSpringPayment CreateTwoStepTestStorePayment(string productId, string country, decimal price,
            string referrer, string currencyCode)
        {
            return new FastSpringPayment(new Uri(TwoStepUriString), productId, country, price, referrer, currencyCode, "test");
        }

        /// <summary>
        /// Call this before GenerateLink so the link carries this session; it can be changed
        /// between links.
        /// </summary>
        public void SetPaymentSessionGuid(Guid paymentSessionGuid)
        {
            _paymentSessionGuid = paymentSessionGuid;
        }

        /// <summary>
        /// Parameters appear in this order, and null strings are skipped. For example,
        /// CreateOneStepPayment("p1", "US", 9.5m, null, "USD") yields
        /// .../checkout/instant?product=p1&amp;country=US&amp;price=9.5&amp;currency=USD&amp;session=&lt;guid&gt;,
        /// with no referrer or mode.
        /// </summary>
        public string GenerateLink()
        {
            return Build(_uri,
                Parameter("product", _productId),
                Parameter("country", _country),
                Parameter("price", _price),
                Parameter("currency", _currencyCode),
                Parameter("referrer", _referrer),
                Parameter("session", _paymentSessionGuid),
                Parameter("mode", _mode));
        }
    }
}
