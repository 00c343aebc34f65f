/*
 * Event data holding the one offer that a PayPal payment click refers to.
 */
using System;
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public class PayWithPayPalButtonClickedEventArgs : EventArgs
    {
        public PayWithPayPalButtonClickedEventArgs(IOffer offer)
        {
            Offer = offer;
        }

        public IOffer Offer { get; }
    }
}
