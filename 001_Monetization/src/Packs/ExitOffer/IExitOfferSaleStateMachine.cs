/*
 * Defines a version of the exit-offer flow that can wait for a key after payment. Besides the
 * usual offer, URL and key-entry stages, ExitOfferSellingState adds EnterReceivedKey, InAppClosing
 * and WaitingForKey. The trigger enum adds key-retrieval outcomes with values 13 to 16.
 * IExitOfferSaleStateMachine pairs Fire and CurrentState with HasKeyBeenActivatedAutomatically and
 * with events for those extra screens. These types have the same names as those in the Downloader
 * and ExitOfferWithFastSpring namespaces but are separate types.
 */
using System;

namespace Monetization.Packs.ExitOffer
{
    public enum ExitOfferSellingState
    {
        Initial,

        Offer,

        OpenPayPalUrl,
        OpenFastSpringUrl,

        EnterKey,
        /// <summary>
        /// EnterReceivedKey sits between EnterKey and EnterKeyTyping, so here EnterKeyTyping is 6.
        /// In the Downloader and ExitOfferWithFastSpring enums it is 5, so integer values for the
        /// same state name do not match across these namespaces.
        /// </summary>
        EnterReceivedKey,
        EnterKeyTyping,

        InAppClosing,

        WaitingForKey,

        EnterKeyAccept,

        EnterKeyInstalled,

        SuccessDialog,

        Completed
    }

    public enum ExitOfferStateMachineTrigger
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

        CompletedEventFired           = 12,

        /// <summary>
        /// The key-retrieval triggers are appended after CompletedEventFired as values 13 to 16.
        /// Values 0 to 12 keep the same names and numbers as the other exit-offer trigger enums.
        /// </summary>
        KeyRetrievedSuccessfully      = 13,

        KeyAutoActivationShow         = 14,
        SuccessfulPaymentNotDetected  = 15,
        KeyRetrievalFailed            = 16

    }

    public interface IExitOfferSaleStateMachine
    {
        /// <summary>
        /// A query that sits alongside CurrentState. The interface does not say which stages make
        /// it return true.
        /// </summary>
        bool HasKeyBeenActivatedAutomatically();

        void Fire(ExitOfferStateMachineTrigger trigger,
            params object[] param);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler EnterReceivedKeyShow;
        event EventHandler WaitingForKeyShow;
        
        event EventHandler InAppClosed;

        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;


        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        /// <summary>
        /// EnterKeyTypingClose is a plain EventHandler, unlike EnterKeyTyping, which carries
        /// KeyChangedEventArgs.
        /// </summary>
        event EventHandler EnterKeyTypingClose;

        
        event Action Completed;
        event Action OfferDeclined;

        ExitOfferSellingState CurrentState { get; }
    }
}
