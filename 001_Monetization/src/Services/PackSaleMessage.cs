namespace Monetization.Services
{
    /// <summary>
    /// User actions, which can affect selling process. Separated according to the window position in selling order.
    /// </summary>
    public enum PackSaleMessage
    {
        OfferClosed,
        OfferPayPalClicked,
        OfferFastSpringClicked,
        OfferAlreadyHaveKeyClicked,

        /// <summary>
        /// The AlreadyHaveKey messages come from the window opened by OfferAlreadyHaveKeyClicked.
        /// </summary>
        AlreadyHaveKeyGetPack,
        AlreadyHaveKeyOk
    }
}
