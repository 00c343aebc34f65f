/*
 * An offer panel bound to exactly one offer, which every payment click passes on unchanged; the
 * button texts come straight from the caller.
 */
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public class SingleOfferViewModel : OfferViewModelBase, ISingleOfferViewModel
    {
        public SingleOfferViewModel(IOffer offer, string payPalButtonText, string payWithCardButtonText)
            : base(payPalButtonText, payWithCardButtonText)
        {
            Offer = offer;
        }

        public IOffer Offer { get; }

        protected override IOffer SelectedOffer => Offer;
    }
}
