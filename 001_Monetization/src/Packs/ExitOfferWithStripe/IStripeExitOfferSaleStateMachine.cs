/*
 * Defines the contract for an exit offer sold through a Stripe shopping cart and a PayPal tab. The
 * contract takes StripeExitOfferStateMachineTrigger values through Fire and adds events for
 * opening and closing the cart, the Pay click, a successful payment and the PayPal tab opening.
 */
using System;

namespace Monetization.Packs.ExitOfferWithStripe
{
    public interface IStripeExitOfferSaleStateMachine
    {
        void Fire(StripeExitOfferStateMachineTrigger trigger,
            params object[] param);

        event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        event Action Completed;
        event Action OfferDeclined;
        event EventHandler CloseStripeShoppingCart; 

        /// <summary>
        /// The state type lives in a sibling namespace. The partial name StripeExitOfferWithStripe
        /// resolves because both namespaces sit under Monetization.Packs.
        /// </summary>
        StripeExitOfferWithStripe.StripeExitOfferSellingState CurrentState { get;}
    }
}
