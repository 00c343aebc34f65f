/*
 * Defines the remove-branding selling flow. It has an offer and a discount offer, each with its
 * own PayPal URL, FastSpring URL and key-entry stages, converging on EnterKeyAccept,
 * EnterKeyInstalled, SuccessDialog and Completed. IRemoveBrandingPackStateMachine takes
 * RemoveBrandingPackStateMachineTrigger values through Fire and exposes CurrentState. The trigger
 * names and values match the ExitOfferWithFastSpring trigger enum (0 to 12), but the two enums are
 * distinct types. The interface raises PayPalShoppingCartOpening where the exit-offer machines
 * declare UrlPayPalOpening.
 */
using System;

namespace Monetization.Packs.RemoveBranding
{
    /// <summary>
    /// Implicit values: the discount branch spans DiscountOffer = 6 through
    /// EnterKeyTypingFromDiscount = 10, and Completed is 14.
    /// </summary>
    public enum RemoveBrandingPackSellingState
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

    public enum RemoveBrandingPackStateMachineTrigger
    {
        OfferPayPalButtonClicked      = 0,
        OfferFastSpringButtonClicked  = 1,
        UrlOpened                     = 2,
        OfferShow                     = 3,

        OfferAlreadyHaveKeyClicked     = 4,

        CloseClicked                  = 5,

        EnterKeyTyping                = 6,
        EnterKeyGetKey                = 7,
        EnterKeyAccept                = 8,

        EnterKeyInstalledShow         = 9,

        SuccessDialogOkClicked        = 10,
        SuccessDialogShow             = 11,

        CompletedEventFired           = 12
    }

    public interface IRemoveBrandingPackStateMachine
    {
        /// <summary>
        /// The trigger enum carries no discount-specific triggers, so the same trigger values are
        /// used on both branches.
        /// </summary>
        void Fire(RemoveBrandingPackStateMachineTrigger trigger,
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

        RemoveBrandingPackSellingState CurrentState { get; }

        
    }
}
