/*
 * Defines the exit-offer selling flow for the Downloader namespace. ExitOfferSellingState lists
 * the stages, from Initial through the PayPal and FastSpring URL stages and the key-entry stages,
 * to SuccessDialog and Completed. ExitOfferStateMachineTrigger lists the inputs.
 * IExitOfferSaleStateMachine takes triggers through Fire, exposes the current stage as
 * CurrentState, and declares one event per visible step. The same three type names are also
 * declared as separate types in the ExitOffer and ExitOfferWithFastSpring namespaces, so a file
 * that imports more than one of those namespaces has to qualify them.
 */
using System;

namespace Monetization.Packs.Downloader
{
    /// <summary>
    /// The members have no explicit values, so Initial is 0 and each later member is one higher
    /// (Completed is 9). Inserting a member renumbers every member after it.
    /// </summary>
    public enum ExitOfferSellingState
    {
        Initial,

        Offer,

        OpenPayPalUrl,
        OpenFastSpringUrl,

        EnterKey,
        EnterKeyTyping,

        EnterKeyAccept,

        EnterKeyInstalled,

        SuccessDialog,

        Completed
    }

    /// <summary>
    /// Each trigger has an explicit value. Adding a member therefore leaves existing integers
    /// unchanged, as long as a new, unused number is given.
    /// </summary>
    public enum ExitOfferStateMachineTrigger
    {
        OfferPayPalButtonClicked = 0,
        OfferFastSpringButtonClicked = 1,
        UrlOpened = 2,
        OfferShow = 3,

        OfferAlreadyHaveKeyClicked = 4,

        CloseClicked = 5,

        EnterKeyTyping = 6,
        EnterKeyGetKey = 7,
        EnterKeyAccept = 8,

        EnterKeyInstalledShow = 9,

        SuccessDialogOkClicked = 10,
        SuccessDialogShow = 11,

        CompletedEventFired = 12,

        PayClicked = 13,
        PaymentProcessSuccessful = 14,
        PaymentProcessFail = 15,
        CardPreCheckFail = 16
    }

    public interface IExitOfferSaleStateMachine
    {
        /// <summary>
        /// Because param is declared with params, callers may pass only the trigger and get an
        /// empty array. How many extra arguments a trigger needs, and of which types, is up to the
        /// implementing class.
        /// </summary>
        void Fire(ExitOfferStateMachineTrigger trigger,
            params object[] param);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        /// <summary>
        /// Completed and OfferDeclined are plain Action events, so their handlers get no sender and
        /// no arguments.
        /// </summary>
        event Action Completed;
        event Action OfferDeclined;

        ExitOfferSellingState CurrentState { get; }
    }
}
