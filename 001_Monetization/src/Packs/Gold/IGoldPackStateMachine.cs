/*
 * Defines the gold-pack selling flow. It has an offer, a discount offer, PayPal and FastSpring URL
 * stages, a referral-URL stage, and key entry from either offer. IGoldPackStateMachine takes
 * GoldPackStateMachineTrigger values through Fire, exposes CurrentState, and declares events for
 * the PayPal cart, the FastSpring URL, the referral URL, each offer, key entry, the success dialog
 * and completion. The same member lists appear, nearly unchanged, in the Mp3Pack namespace, but
 * those are separate types.
 */
using System;

namespace Monetization.Packs.Gold
{
    /// <summary>
    /// Implicit values: OpenReferalUrl is 3, Completed is 12, and the three URL stages appended
    /// after it are 13, 14 and 15 (OpenFastSpringUrl, OpenFastSpringUrlFromDiscount,
    /// OpenPayPalUrlFromDiscount).
    /// </summary>
    public enum GoldPackSellingState
    {
        Initial,

        Offer,

        OpenPayPalUrl,
        OpenReferalUrl,

        EnterKey,
        EnterKeyTyping,

        DiscountOffer,

        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,

        EnterKeyAccept,

        EnterKeyInstalled,

        SuccessDialog,

        Completed,

        OpenFastSpringUrl,
        OpenFastSpringUrlFromDiscount,
        OpenPayPalUrlFromDiscount
    }

    public enum GoldPackStateMachineTrigger
    {
        OfferPayPalButtonClicked      = 0,
        OfferFastSpringButtonClicked  = 1,
        OfferShow                     = 2,

        OfferAlreadyHaveKeyClicked     = 3,

        CloseClicked                  = 4,

        EnterKeyTyping                = 5,
        EnterKeyGetKey                = 6,
        /// <summary>
        /// EnterKeyGetFreeKey takes value 7, which pushes EnterKeyAccept to 8.
        /// </summary>
        EnterKeyGetFreeKey            = 7,
        EnterKeyAccept                = 8,

        EnterKeyInstalledShow         = 9,

        SuccessDialogOkClicked        = 10,
        SuccessDialogShow             = 11,

        CompletedEventFired           = 12,

        OpenedReferalUrl              = 13,
        /// <summary>
        /// UrlOpened is 14 here, not 2 as in most other trigger enums, so the integers are not
        /// interchangeable between machines.
        /// </summary>
        UrlOpened                     = 14
    }

    public interface IGoldPackStateMachine
    {
        void Fire(GoldPackStateMachineTrigger trigger,
            params object[] param);

        event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        /// <summary>
        /// The referral-URL event carries KeyChangedEventArgs, the same type as the key-entry
        /// events.
        /// </summary>
        event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;
        event Action Completed;

        GoldPackSellingState CurrentState { get; }

        
    }
}
