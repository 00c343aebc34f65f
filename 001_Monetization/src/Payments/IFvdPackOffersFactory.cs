/*
 * Builds the premium pack offers from a subscription price provider, returned as a sequence of
 * IOffer.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public interface IFvdPackOffersFactory
    {
        IEnumerable<IOffer> GetPremiumPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
    }
}
