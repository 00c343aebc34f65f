namespace Monetization.Packs.WebWithFastSpring
{
    /// <summary>
    /// All available selling states for WEB pack. Not all of them are included in state diagram.
    /// </summary>
    public enum WebPackSellingState
    {
        Initial,

        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        EnterKey,
        EnterKeyTyping,

        /// <summary>
        /// The FromDiscount states repeat the five states above, so the state itself records which
        /// offer the step came from.
        /// </summary>
        DiscountOffer,
        OpenPayPalUrlFromDiscount,
        OpenFastSpringUrlFromDiscount,
        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,

        EnterKeyAccept,
        EnterKeyInstalled,

        SuccessDialog,
        Completed
    }
}
