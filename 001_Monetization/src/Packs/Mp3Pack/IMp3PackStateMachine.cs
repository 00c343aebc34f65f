/*
 * Defines the MP3-pack selling flow. It mirrors the gold pack: an offer, a discount offer, PayPal,
 * FastSpring and referral URL stages, and key entry from either offer. IMp3PackStateMachine
 * declares the same events, CurrentState and Fire as IGoldPackStateMachine, but with its own enum
 * types. The state enum has the same members in the same order as the gold one. The trigger enum
 * differs only from value 14 onward.
 */
using System;

namespace Monetization.Packs.Mp3Pack
{
    public enum Mp3PackSellingState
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

        /// <summary>
        /// Appended after Completed, so these three take the values 13, 14 and 15.
        /// </summary>
        OpenFastSpringUrl,
        OpenFastSpringUrlFromDiscount,
        OpenPayPalUrlFromDiscount
    }

    public enum Mp3PackStateMachineTrigger
    {
        OfferPayPalButtonClicked      = 0,
        OfferFastSpringButtonClicked  = 1,
        OfferShow                     = 2,

        OfferAlreadyHaveKeyClicked     = 3,

        CloseClicked                  = 4,

        EnterKeyTyping                = 5,
        EnterKeyGetKey                = 6,
        EnterKeyGetFreeKey            = 7,
        EnterKeyAccept                = 8,

        EnterKeyInstalledShow         = 9,

        SuccessDialogOkClicked        = 10,
        SuccessDialogShow             = 11,

        CompletedEventFired           = 12,

        OpenedReferalUrl              = 13,
        /// <summary>
        /// PayClicked takes 14, so UrlOpened is 15 here and 14 in the gold enum.
        /// </summary>
        PayClicked              = 14,
        UrlOpened                     = 15
    }

    public interface IMp3PackStateMachine
    {
        void Fire(Mp3PackStateMachineTrigger trigger,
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
        event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;
        event Action Completed;

        Mp3PackSellingState CurrentState { get; }

        
    }
}
