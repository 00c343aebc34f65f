/*
 * Carries the IOffer that both pack state machines pass to their PayPal and FastSpring opening
 * handlers.
 */
using System;
using Monetization.Payments;

namespace Monetization.Packs
{
    public class OfferAcceptedEventArgs : EventArgs
    {
        public OfferAcceptedEventArgs(IOffer offer)
        {
            Offer = offer;
        }

        public IOffer Offer { get; }
    }
}
