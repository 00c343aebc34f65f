/*
 * Lists the stages of the Stripe exit offer. This enum lives in its own namespace and is
 * referenced from ExitOfferWithStripe by a partially qualified name.
 */
namespace Monetization.Packs.StripeExitOfferWithStripe
{
	public enum StripeExitOfferSellingState
	{
		Initial,

		Offer,

		OpenPayPalUrl,

		EnterKey,
		EnterKeyTyping,

		StripeShoppingCart,

		EnterKeyAccept,

		EnterKeyInstalled,

		SuccessDialog,

		Completed,
		PaymentProcessing,
		OpenPayPalTab
	}
}
