/*
 * Supplies the base URI that checkout links are built on.
 */
using System;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    public interface IUriProvider
    {
        Uri GetUri();
    }
}
