/*
 * Contract for the WEB pack sale state machine. Callers push triggers through Fire. Listeners
 * subscribe to the events for the offer, discount offer, enter key, success dialog and completion
 * steps. CurrentState exposes the state the machine is in.
 */
using System;

namespace Monetization.Packs.WebWithFastSpring
{
    public interface IWebPackStateMachine
    {
        /// <summary>
        /// With params, a caller can pass extra trigger data or none; with none, param is an empty
        /// array.
        /// </summary>
        void Fire(WebPackStateMachineTrigger trigger, params object[] param);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;

        event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;

        event EventHandler OfferShow;

        event EventHandler DiscountOfferShow;

        event EventHandler EnterKeyShow;

        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;

        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;

        event EventHandler SuccessDialog;

        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event Action Completed;

        WebPackSellingState CurrentState { get; }
    }
}
