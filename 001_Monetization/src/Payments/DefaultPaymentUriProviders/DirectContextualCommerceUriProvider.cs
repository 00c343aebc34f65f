/*
 * Picks the checkout store root from the current environment each time a URI is requested.
 */
using System;
using Common.Tools;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    /// <summary>
    /// Production gets the live store; every other environment gets the test store.
    /// </summary>
    public class DirectContextualCommerceUriProvider : IUriProvider
    {
        private const string ProductionUriString = "https://checkout.onfastspring.com/";
        private const string TestUriString = "https://checkout.test.onfastspring.com/";

        private readonly IEnvironmentProvider _environmentProvider;

        public DirectContextualCommerceUriProvider(IEnvironmentProvider environmentProvider)
        {
            _environmentProvider = environmentProvider;
        }

        public Uri GetUri()
        {
            // The environment is asked on every call rather than once in the constructor, so a
            // change of environment affects the next link built.
            return new Uri(_environmentProvider.GetEnvironment() == ApplicationEnvironment.Production ? ProductionUriString : TestUriString);
        }
    }
}
