/*
 * Defines the contract for the infinite pack sold through a Stripe cart and PayPal. It takes
 * InfinitePackStateMachineTriggerWithStripe values through Fire and declares events for the
 * barrier, the offer, each cart opening, the Pay click, a successful payment, closing the Stripe
 * cart, the PayPal tab, key entry, the success dialog and completion. Like the plain infinite-pack
 * interface, it exposes no CurrentState.
 */
using System;

namespace Monetization.Packs.InfinitePackWithStripe
{
    public interface IInfinitePackStateMachineWithStripe
    {
        void Fire(InfinitePackStateMachineTriggerWithStripe trigger,
            params object[] param);

        event EventHandler BarrierShow;
        event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler CloseStripeShoppingCart;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
		event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        event Action Completed;
    }   
}
