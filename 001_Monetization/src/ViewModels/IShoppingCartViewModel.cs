/*
 * Declares the shopping cart view model: commands for closing the cart or its popup, paying with
 * Stripe or PayPal, input focus and terms of use, and events that report pay clicks, card
 * pre-check failure, PayPal tab opening and closing, and payment success or failure.
 * ShoppingCartState lists the Enter, Loading, Success and Fail phases.
 */
using Monetization.Packs;
using Monetization.Payments;
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    public enum ShoppingCartState
    {
        Enter, Loading, Success, Fail
    }

    public interface IShoppingCartViewModel
    {
        ICommand CloseCommand { get; }
        ICommand ClosePopupCommand { get; }
        ICommand PayWithStripeCommand { get; }
        ICommand PayWithPayPalCommand { get; }
        ICommand InputFieldGotFocusCommand { get; }
        
        ICommand TermsOfUseClickCommand { get; }

        /// <summary>
        /// Write-only: callers can set whether the PayPal option is checked but cannot read it back
        /// through this interface.
        /// </summary>
        bool PayPalPaymentOptionButtonChecked { set; }

        event EventHandler<PayButtonClickedEventArgs> OnPayButtonClicked;
        event EventHandler<PayWithPayPalButtonClickedEventArgs> OnPayWithPayPalButtonClicked;
        event Action ClosePressed;
        event Action CardPreCheckFail;
        event EventHandler<SuccessfulPaymentEventArgs> PaymentProcessSuccessful;
        event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        event Action PayPalTabClosed;
        event Action PaymentProcessFail;
    }
}
