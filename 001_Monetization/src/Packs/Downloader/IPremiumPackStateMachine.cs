/*
 * Defines the premium-pack selling flow. Compared with the exit offer, it adds a Barrier stage, a
 * gift branch (GiftStateRouter, GiftShow) and a discount branch with its own URL and key-entry
 * stages. IPremiumPackStateMachine takes PremiumPackStateMachineTrigger values through Fire,
 * reports the stage through CurrentState, and declares events for the barrier, the gift, the
 * offer, the discount offer, key entry, the success dialog and completion.
 */
using System;

namespace Monetization.Packs.Downloader
{
    public enum PremiumPackSellingState
    {
        Initial,

        Barrier,

        /// <summary>
        /// GiftStateRouter has the implicit value 2 (Initial 0, Barrier 1). It sits before Offer,
        /// so every later state's integer includes it.
        /// </summary>
        GiftStateRouter,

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

        Completed,

        /// <summary>
        /// GiftShow is declared after Completed, so its implicit value is 17. Members appended at
        /// the end like this leave the values of earlier members unchanged.
        /// </summary>
        GiftShow
    }

    public enum PremiumPackStateMachineTrigger
    {
        OfferPayPalButtonClicked      = 0,
        OfferFastSpringButtonClicked  = 1,
        UrlOpened                     = 2,
        BarrierShow                   = 3,
        OfferShow                     = 4,

        OfferAlreadyHaveKeyClicked     = 5,

        CloseClicked                  = 6,

        EnterKeyTyping                = 7,
        EnterKeyGetKey                = 8,
        EnterKeyAccept                = 9,

        EnterKeyInstalledShow         = 10,

        SuccessDialogOkClicked        = 11,
        SuccessDialogShow             = 12,

        CompletedEventFired           = 13,
        GiftSkip                      = 14,
        /// <summary>
        /// GiftShow and GiftWasShown follow CompletedEventFired with values 15 and 16. GiftShow is
        /// also the name of a state and an event; these are three distinct members.
        /// </summary>
        GiftShow = 15,
        GiftWasShown = 16
    }

    public interface IPremiumPackStateMachine
    {
        void Fire(PremiumPackStateMachineTrigger trigger,
            params object[] param);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler BarrierShow;
        event EventHandler GiftShow;
        /// <summary>
        /// Of the offer events in these pack interfaces, this is the only one that carries
        /// OfferShownEventArgs instead of plain EventArgs.
        /// </summary>
        event EventHandler<OfferShownEventArgs> OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event Action Completed;

        PremiumPackSellingState CurrentState { get; }
    }
}
