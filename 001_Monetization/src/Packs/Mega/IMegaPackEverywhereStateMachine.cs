/*
 * Defines the "everywhere" mega-pack flow. After a PayPal or FastSpring purchase it can close the
 * in-app view, wait for a key and show a received key, and the discount offer has its own copy of
 * each of those stages. IMegaPackEverywhereStateMachine adds HasKeyBeenActivatedAutomatically to
 * the usual Fire and CurrentState. Its URL events are Action delegates carrying
 * OfferAcceptedEventArgs and a bool.
 */
using System;

namespace Monetization.Packs.Mega
{
    /// <summary>
    /// No explicit values. For example, InAppClosingFromDiscount is 14 and Completed is 19, and any
    /// insertion renumbers all later members.
    /// </summary>
    public enum MegaPackEverywhereSellingState
    {
        Initial,
        Offer,

        EnterKey,
        EnterReceivedKey,

        OpenPayPalUrl,
        OpenFastSpringUrl,

        EnterKeyTyping,

        InAppClosing,

        WaitingForKey,

        DiscountOffer,

        OpenPayPalUrlFromDiscount,
        OpenFastSpringUrlFromDiscount,

        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,

        InAppClosingFromDiscount,

        WaitingForKeyFromDiscount,

        SuccessDialog,
        EnterKeyAccept,

        EnterKeyInstalled,

        Completed,


    }

    /// <summary>
    /// Also without explicit values, and in a different order from the exit-offer triggers.
    /// OfferShow is 7 here (3 there) and KeyRetrievedSuccessfully is 5 (13 there), so casts between
    /// the two enums do not map name to name.
    /// </summary>
    public enum MegaPackEverywhereStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        UrlOpened,

        SuccessfulPaymentNotDetected,
        KeyAutoActivationShow,
        KeyRetrievedSuccessfully,
        KeyRetrievalFailed,

        OfferShow,

        OfferAlreadyHaveKeyClicked,

        CloseClicked,

        EnterKeyTyping,

        EnterKeyGetKey,
        EnterKeyAccept,

        EnterKeyInstalledShow,

        SuccessDialogOkClicked,
        SuccessDialogShow,

        CompletedEventFired
    }


    public interface IMegaPackEverywhereStateMachine
    {
        bool HasKeyBeenActivatedAutomatically();

        void Fire(MegaPackEverywhereStateMachineTrigger trigger,
            params object[] param);

        /// <summary>
        /// These two events have no sender argument. The bool is a second argument whose meaning
        /// the interface does not state.
        /// </summary>
        event Action<OfferAcceptedEventArgs, bool> UrlFastspringOpening;
        event Action<OfferAcceptedEventArgs, bool> UrlPayPalOpening;
        event EventHandler OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler EnterKeyTypingClose;
        event EventHandler EnterReceivedKeyShow;
        event EventHandler WaitingForKeyShow;

        event EventHandler InAppClosed;

        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event Action Completed;

        MegaPackEverywhereSellingState CurrentState { get; }
    }
}
