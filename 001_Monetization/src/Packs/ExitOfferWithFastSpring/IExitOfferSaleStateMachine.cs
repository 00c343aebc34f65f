/*
 * Defines the exit-offer flow for the FastSpring namespace with a smaller trigger set. The state
 * enum has the same ten members, in the same order, as the Downloader variant. Triggers 0 to 12
 * have the same names and values as there, so casting between the two trigger enums maps name to
 * name in that range; the Downloader enum's extra values 13 to 16 have no member here.
 * IExitOfferSaleStateMachine takes triggers through Fire, exposes CurrentState, and declares the
 * usual offer, URL, key-entry, success and completion events, plus OfferDeclined.
 */
using System;

namespace Monetization.Packs.ExitOfferWithFastSpring
{
    /// <summary>
    /// Implicit values run from Initial = 0 to Completed = 9.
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

        CompletedEventFired           = 12
    }

    public interface IExitOfferSaleStateMachine
    {
        /// <summary>
        /// Callers may leave param empty. Which triggers need extra arguments is defined by the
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
        event Action Completed;
        event Action OfferDeclined;

        ExitOfferSellingState CurrentState { get;}
    }
}
