/*
 * Lists the inputs to the Stripe exit-offer flow. There is no FastSpring button, so UrlOpened is 1
 * here rather than 2 as in the FastSpring-based enums, and the Stripe button and PayPal tab
 * triggers are appended as values 16 to 18.
 */
namespace Monetization.Packs.ExitOfferWithStripe
{
    public enum StripeExitOfferStateMachineTrigger
    {
        OfferPayPalButtonClicked      = 0,
        UrlOpened                     = 1,
        OfferShow                     = 2,

        OfferAlreadyHaveKeyClicked     = 3,

        CloseClicked                  = 4,

        EnterKeyTyping                = 5,
        EnterKeyGetKey                = 6,
        EnterKeyAccept                = 7,

        EnterKeyInstalledShow         = 8,

        SuccessDialogOkClicked        = 9,
        SuccessDialogShow             = 10,

        CompletedEventFired           = 11,

        PayClicked = 12,
        PaymentProcessSuccessful = 13,
        PaymentProcessFail = 14,
        CardPreCheckFail = 15,

        OfferStripeButtonClicked = 16,
        PayPalTabOpened = 17,
        PayPalTabClosed = 18
    }
}
