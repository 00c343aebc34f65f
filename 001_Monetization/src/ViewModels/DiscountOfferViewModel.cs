/*
 * Presents one discounted offer with its texts and a countdown length, and every payment click
 * carries that offer. A null button text provider leaves both button texts null instead of
 * throwing.
 */
using System;
using Monetization.Payments;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    public class DiscountOfferViewModel : OfferViewModelBase, IDiscountOfferViewModel
    {
        public DiscountOfferViewModel(IOffer offer, IDiscountOfferTextProvider textProvider,
            IPaymentsButtonTextProvider buttonTextProvider, TimeSpan countdownTime)
            : base(buttonTextProvider?.PayPalButtonText, buttonTextProvider?.PayWithCardButtonText)
        {
            Offer = offer;
            TextProvider = textProvider;
            CountdownTime = countdownTime;
        }

        public IOffer Offer { get; }

        public IDiscountOfferTextProvider TextProvider { get; }

        public TimeSpan CountdownTime { get; }

        protected override IOffer SelectedOffer => Offer;
    }
}
