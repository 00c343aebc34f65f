/*
 * Defines the infinite-pack flow as a trigger enum plus a state-machine interface. Callers push
 * InfinitePackStateMachineTrigger values into Fire and watch events for the barrier, the offer,
 * the PayPal and FastSpring URLs, key entry, the success dialog and completion. The interface
 * declares no CurrentState, so these events are the only progress this contract exposes.
 */
using System;

namespace Monetization.Packs
{
    public enum InfinitePackStateMachineTrigger
    {
        OfferPayPalButtonClicked      = 0,
        OfferFastSpringButtonClicked  = 1,
        UrlOpened                     = 2,
        OfferShow                     = 3,
        /// <summary>
        /// BarrierShow (4) comes after OfferShow (3). In the premium-pack enum the order is
        /// reversed.
        /// </summary>
        BarrierShow                   = 4,

        OfferAlreadyHaveKeyClicked     = 5,

        CloseClicked                  = 6,

        /// <summary>
        /// The key-change trigger is named EnterKeyKeyChanged, but the matching event below is
        /// still EnterKeyTyping.
        /// </summary>
        EnterKeyKeyChanged            = 7,
        EnterKeyGetKey                = 8,
        EnterKeyAccept                = 9,

        EnterKeyInstalledShow         = 10,

        SuccessDialogOkClicked        = 11,
        SuccessDialogShow             = 12,

        CompletedEventFired           = 13
    }

    public interface IInfinitePackStateMachine
    {
        void Fire(InfinitePackStateMachineTrigger trigger,
            params object[] param);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler BarrierShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event Action Completed;
    }
}
