/*
 * Defines the super-speed selling flow, sold through FastSpring and PayPal. The state enum has the
 * same members in the same order as the remove-branding one: an offer and a discount offer, each
 * with PayPal URL, FastSpring URL and key-entry stages, leading to acceptance, installation, the
 * success dialog and completion. ISuperSpeedPackStateMachine takes
 * SuperSpeedPackStateMachineTrigger values through Fire, exposes CurrentState, and declares the
 * same events as the remove-branding interface.
 */
using System;

namespace Monetization.Packs.SuperSpeedWithFastSpring
{
    /// <summary>
    /// Implicit values: DiscountOffer is 6, EnterKeyAccept is 11 and Completed is 14.
    /// </summary>
    public enum SuperSpeedPackSellingState
    {
        Initial,

        Offer,

        OpenPayPalUrl,
        OpenFastSpringUrl,

        EnterKey,
        EnterKeyTyping,

        DiscountOffer,

        OpenPayPalUrlFromDiscount,
        OpenFastSpringUrlFromDiscount,

        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,

        EnterKeyAccept,

        EnterKeyInstalled,

        SuccessDialog,

        Completed
    }

    public interface ISuperSpeedPackStateMachine
    {
        /// <summary>
        /// SuperSpeedPackStateMachineTrigger resolves from the enclosing namespace or its parents;
        /// its values are not declared here.
        /// </summary>
        void Fire(SuperSpeedPackStateMachineTrigger trigger,
            params object[] param);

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

        SuperSpeedPackSellingState CurrentState { get; }
    }
}
