/*
 * Returns the same fixed URI given to the constructor on every call.
 */
using System;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    public class DefaultUriProvider : IUriProvider
    {
        private readonly Uri _uri;

        public DefaultUriProvider(Uri uri)
        {
            _uri = uri;
        }

        public Uri GetUri()
        {
            return _uri;
        }
    }
}
