namespace Monetization.Packs.WebWithFastSpring
{
    /// <summary>
    /// Available state machine triggers for WEB pack. Describes possible conversion (trigger state) in state transition (current state + trigger = target state).
    /// </summary>
    public enum WebPackStateMachineTrigger
    {
        /// <summary>
        /// Values follow declaration order, so inserting a member shifts every later value,
        /// including any value stored or compared as a number.
        /// </summary>
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        UrlOpened,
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
}
