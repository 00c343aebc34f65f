/*
 * Defines two separate super-sale selling flows, Fvc and Fvd, each with its own state enum,
 * trigger enum and state-machine interface. The Fvc flow has no Offer stage and no offer event: it
 * goes from Initial to a FastSpring URL and then to key entry, the success dialog and completion.
 * The Fvd flow adds an offer, a PayPal URL and a referral URL, and its triggers include a free-key
 * request and an opened-referral signal. Neither set of types shares members with the other, so
 * each interface accepts only its own trigger enum.
 */
using System;

namespace Monetization.Packs.SuperSale
{
    /// <summary>
    /// Implicit values run from Initial = 0 through Completed = 7. OpenFastSpringUrl is 1 because
    /// there is no Offer stage.
    /// </summary>
    public enum FvcSuperSalePackSellingState
    {
        Initial,
        OpenFastSpringUrl,

        EnterKey,
        EnterKeyTyping,

        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed
    }

    /// <summary>
    /// Because there is no offer trigger, UrlOpened is 1 here, and CloseClicked and the later
    /// triggers are each one or more lower than in the Fvd enum.
    /// </summary>
    public enum FvcSuperSalePackStateMachineTrigger
    {
        OfferFastSpringButtonClicked  = 0,
        UrlOpened                     = 1,                 

        OfferAlreadyHaveKeyClicked     = 2,

        CloseClicked                  = 3,

        EnterKeyTyping                = 4,
        EnterKeyGetKey                = 5,
        EnterKeyAccept                = 6,

        EnterKeyInstalledShow         = 7,

        SuccessDialogOkClicked        = 8,
        SuccessDialogShow             = 9,

        CompletedEventFired           = 10

    }

    /// <summary>
    /// Implicit values: Offer is 1, OpenReferalUrl is 4 and Completed is 10.
    /// </summary>
    public enum FvdSuperSalePackSellingState
    {
        Initial,

        Offer,

        OpenPayPalUrl,
        OpenFastSpringUrl,
        OpenReferalUrl,

        EnterKey,
        EnterKeyTyping,

        EnterKeyAccept,

        EnterKeyInstalled,
        SuccessDialog,
        Completed
    }

    public enum FvdSuperSalePackStateMachineTrigger
    {
        OfferPayPalButtonClicked      = 0,
        OfferFastSpringButtonClicked  = 1,
        UrlOpened                     = 2,
        OfferShow                     = 3,

        OfferAlreadyHaveKeyClicked     = 4,

        CloseClicked                  = 5,

        EnterKeyTyping                = 6,
        EnterKeyGetKey                = 7,
        /// <summary>
        /// EnterKeyGetFreeKey takes value 8, which pushes EnterKeyAccept to 9 and
        /// CompletedEventFired to 13.
        /// </summary>
        EnterKeyGetFreeKey            = 8,
        EnterKeyAccept                = 9,

        EnterKeyInstalledShow         = 10,

        SuccessDialogOkClicked        = 11,
        SuccessDialogShow             = 12,

        CompletedEventFired           = 13,

        /// <summary>
        /// Appended last as 14, so the values of earlier members stay as they are.
        /// </summary>
        OpenedReferalUrl              = 14
    }

    /// <summary>
    /// Declares the key-entry, success and completion events, but no offer event or PayPal event.
    /// This matches the Fvc state list.
    /// </summary>
    public interface IFvcSuperSalePackStateMachine
    {
        void Fire(FvcSuperSalePackStateMachineTrigger trigger,
            params object[] param);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event EventHandler EnterKeyShow;
        event EventHandler SuccessDialog;
        event Action Completed;

        FvcSuperSalePackSellingState CurrentState { get; }
    }

    public interface IFvdSuperSalePackStateMachine
    {
        void Fire(FvdSuperSalePackStateMachineTrigger trigger,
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

        FvdSuperSalePackSellingState CurrentState { get; }
    }
}
