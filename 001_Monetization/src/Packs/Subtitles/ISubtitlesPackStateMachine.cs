/*
 * Defines the subtitles-pack selling flow. It has an offer and a discount offer, each with key
 * entry, and the PayPal and FastSpring URL stages are appended after Completed.
 * ISubtitlesPackStateMachine takes SubtitlesPackStateMachineTrigger values through Fire, exposes
 * CurrentState, and declares events for the PayPal cart, the FastSpring URL, both offers, key
 * entry, the success dialog and completion.
 */
using System;

namespace Monetization.Packs.Subtitles
{
    /// <summary>
    /// Implicit values: Completed is 10, then OpenPayPalUrl 11, OpenPayPalUrlFromDiscount 12,
    /// OpenFastSpringUrl 13 and OpenFastSpringUrlFromDiscount 14.
    /// </summary>
    public enum SubtitlesPackSellingState
    {
        Initial,

        Offer,
        EnterKey,
        EnterKeyTyping,

        DiscountOffer,
        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,

        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed,

        OpenPayPalUrl,
        OpenPayPalUrlFromDiscount,

        OpenFastSpringUrl,
        OpenFastSpringUrlFromDiscount
    }

    /// <summary>
    /// The numbering differs from the other trigger enums: OfferShow is 1 because there is no
    /// FastSpring trigger at the start. The FastSpring button and UrlOpened come last, as 13 and
    /// 14.
    /// </summary>
    public enum SubtitlesPackStateMachineTrigger
    {
        OfferPayPalButtonClicked              = 0,
        OfferShow                             = 1,

        OfferAlreadyHaveKeyClicked            = 2,

        CloseClicked                          = 3,

        EnterKeyTyping                        = 4,
        EnterKeyGetKey                        = 5,
        EnterKeyAccept                        = 6,

        EnterKeyInstalledShow                 = 7,

        SuccessDialogOkClicked                = 8,
        SuccessDialogShow                     = 9,
        
        CompletedEventFired                   = 10,

        /// <summary>
        /// PayClicked (11) and CardPreCheckFail (12) sit between CompletedEventFired and the
        /// FastSpring triggers.
        /// </summary>
        PayClicked                            = 11,
        CardPreCheckFail                      = 12,
        OfferFastSpringButtonClicked          = 13,
        UrlOpened                             = 14



    }

    public interface ISubtitlesPackStateMachine
    {
        void Fire(SubtitlesPackStateMachineTrigger trigger,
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
        event Action Completed;

        SubtitlesPackSellingState CurrentState { get; }

        
    }
}
