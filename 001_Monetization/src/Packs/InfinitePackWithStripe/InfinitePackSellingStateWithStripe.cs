/*
 * Lists the states and triggers of the infinite pack sold through Stripe and PayPal. Both PayPal
 * and Stripe carts are stages, and payment processing and the PayPal tab are appended after
 * Completed.
 */
namespace Monetization.Packs.InfinitePackWithStripe
{
    public enum InfinitePackSellingStateWithStripe
    {
        Initial,

        Barrier,

        Offer,

        OpenPayPalShoppingCart,
        /// <summary>
        /// Implicit values: OpenPayPalShoppingCart is 3 and StripeShoppingCart is 4.
        /// </summary>
        StripeShoppingCart,

        EnterKey,
        EnterKeyTyping,

        EnterKeyAccept,

        EnterKeyInstalled,

        SuccessDialog,

        Completed,

        /// <summary>
        /// PaymentProcessing is 11 and OpenPayPalTab is 12. They follow Completed (10), so the
        /// earlier values are unchanged.
        /// </summary>
        PaymentProcessing,
        OpenPayPalTab

    }

    public enum InfinitePackStateMachineTriggerWithStripe
    {
        OfferPayPalButtonClicked      = 0,
        OfferStripeButtonClicked      = 1,
        PayPalShoppingCartOpened      = 2,
        OfferShow                     = 3,
        BarrierShow                   = 4,

        OfferAlreadyHaveKeyClicked     = 5,

        CloseClicked                  = 6,

        EnterKeyTyping                = 7,
        EnterKeyGetKey                = 8,
        /// <summary>
        /// EnterKeyGetFreeKey takes value 9, so from EnterKeyAccept onward the numbers run one
        /// higher than in the plain infinite-pack trigger enum.
        /// </summary>
        EnterKeyGetFreeKey            = 9,
        EnterKeyAccept                = 10,

        EnterKeyInstalledShow         = 11,

        SuccessDialogOkClicked        = 12,
        SuccessDialogShow             = 13,

        CompletedEventFired           = 14,

        PayClicked                    = 15,
        PaymentProcessSuccessful      = 16,
        PaymentProcessFail            = 17,
        CardPreCheckFail              = 18,

        PayPalTabOpened               = 19,
		PayPalTabClosed               = 20
    }
}
