namespace Monetization.Packs.SuperSpeedWithFastSpring
{
    /// <summary>
    /// Available state machine triggers for SuperSpeed pack. Describes possible conversion (trigger state) in state transition (current state + trigger = target state).
    /// </summary>
    public enum SuperSpeedPackStateMachineTrigger
    {
        /// <summary>
        /// Same names in the same order as WebPackStateMachineTrigger, so the two enums have
        /// matching integer values only while both lists keep this order.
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
