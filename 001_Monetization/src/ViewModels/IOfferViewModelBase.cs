/*
 * Members shared by the offer screens: PayPal, card and already-have-key commands with their
 * matching events, a busy flag, button texts and a payment button count variant.
 */
using System;
using System.Windows.Input;
using Monetization.Payments;
using Monetization.Model;

namespace Monetization.ViewModels
{
    public interface IOfferViewModelBase :IViewModelWithVisibility
    {
        ICommand PayPalCommand { get; }
        ICommand PayWithCardCommand { get; }
        ICommand AlreadyHaveKeyCommand { get; }

        event Action<IOffer> OnPayPalButtonClicked;
        event Action<IOffer> OnPayWithCardButtonClicked;
        /// <summary>
        /// A card payment can also start from the price label, and it is raised apart from the card
        /// button event.
        /// </summary>
        event Action<IOffer> OnPayWithCardFromPriceLabelClicked;
        event Action OnAlreadyHaveKeyButtonClicked;

        bool IsBusy { get; set; }
        PaymentButtonCountsVariants PaymentButtonCountsVariant { get; }

        string PayPalButtonText { get; }
        string PayWithCardButtonText { get; }
    }
}
