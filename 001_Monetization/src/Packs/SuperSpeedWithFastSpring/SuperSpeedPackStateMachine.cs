/*
 * Runs the Super Speed Pack sales dialog as a Stateless state machine that keeps its state only in
 * CurrentState. Callers report user actions through Fire, which records each trigger and hands it
 * to the machine with its arguments. The entry action of the state reached then raises the
 * matching public event through the injected executor. Two parallel branches exist, the first
 * offer and the discount offer, and once the discount branch is entered no trigger leads back to
 * the first offer. The SuccessDialog and Completed entry actions advance the machine themselves,
 * so once the executor runs their callbacks a finished session lands back in Initial, which
 * empties the trigger history.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Monetization.Payments;
using Stateless;
using Common.Tools;


namespace Monetization.Packs.SuperSpeedWithFastSpring
{
    /// <summary>
    /// State machine for selling Super Speed Pack
    /// </summary>
    public class SuperSpeedPackStateMachine : ISuperSpeedPackStateMachine, IDotGraphExportable
    {
        /// <summary>
        /// Fire pushes each trigger here and pops nothing on success. The stack keeps the triggers
        /// since the last return to Initial or failed Fire, and reporting a failure empties it.
        /// </summary>
        private readonly ConcurrentStack<SuperSpeedPackStateMachineTrigger> _triggersStack = new ConcurrentStack<SuperSpeedPackStateMachineTrigger>();
        /// <summary>
        /// Every event is raised inside _wrapper.Execute, and the SuccessDialog and Completed entry
        /// actions also fire their follow-up triggers inside it, so when those follow-up
        /// transitions happen depends on how this executor runs its action.
        /// </summary>
        private readonly IExecutor _wrapper;
        /// <summary>
        /// Built with accessor lambdas over CurrentState, so that property is the machine's only
        /// state store and nothing else needs to be kept in step with it.
        /// </summary>
        private readonly StateMachine<SuperSpeedPackSellingState, SuperSpeedPackStateMachineTrigger> _stateMachine;

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        public event EventHandler OfferShow;
        public event EventHandler DiscountOfferShow;
        public event EventHandler EnterKeyShow;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler SuccessDialog;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        /// <summary>
        /// Unlike the other events this is a bare Action, raised with no sender or arguments just
        /// before the machine returns itself to Initial.
        /// </summary>
        public event Action Completed;

        public SuperSpeedPackSellingState CurrentState { get; private set; }

        /// <summary>
        /// The initial state is only assigned, before the machine exists, so its entry action does
        /// not run here; starting outside Initial leaves the trigger stack to be cleared on the
        /// first later entry to Initial.
        /// </summary>
        public SuperSpeedPackStateMachine(IExecutor wrapper, SuperSpeedPackSellingState initial = SuperSpeedPackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<SuperSpeedPackSellingState, SuperSpeedPackStateMachineTrigger>(
                () => CurrentState, s => CurrentState = s);

            // Initial is left only by showing the offer or by reporting an already installed key;
            // entering it again wipes the trigger history, so a failure report lists only the
            // current session.
            _stateMachine.Configure(SuperSpeedPackSellingState.Initial)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferShow, SuperSpeedPackSellingState.Offer)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyInstalledShow, SuperSpeedPackSellingState.EnterKeyInstalled)
                .OnEntry(_triggersStack.Clear);

            _stateMachine.Configure(SuperSpeedPackSellingState.Offer)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, SuperSpeedPackSellingState.OpenPayPalUrl)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferFastSpringButtonClicked, SuperSpeedPackSellingState.OpenFastSpringUrl)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SuperSpeedPackSellingState.EnterKey)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Mirrors Offer but routes every button to its own FromDiscount states, and
            // CloseClicked here ends the session instead of offering again.
            _stateMachine.Configure(SuperSpeedPackSellingState.DiscountOffer)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, SuperSpeedPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferFastSpringButtonClicked, SuperSpeedPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // Entered only through OfferPayPalButtonClicked; the handler receives the parameters
            // array Fire passed and raises PayPalShoppingCartOpening. UrlOpened is the only way
            // out, leading to key entry.
            _stateMachine.Configure(SuperSpeedPackSellingState.OpenPayPalUrl)
                .Permit(SuperSpeedPackStateMachineTrigger.UrlOpened, SuperSpeedPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

            _stateMachine.Configure(SuperSpeedPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.UrlOpened, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

            _stateMachine.Configure(SuperSpeedPackSellingState.OpenFastSpringUrl)
                .Permit(SuperSpeedPackStateMachineTrigger.UrlOpened, SuperSpeedPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            _stateMachine.Configure(SuperSpeedPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.UrlOpened, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // From this key-entry screen, closing falls through to the discount offer and
            // EnterKeyGetKey returns to the first offer; the FromDiscount variant below instead
            // closes to Completed and returns to DiscountOffer.
            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKey)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.DiscountOffer)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyTyping, SuperSpeedPackSellingState.EnterKeyTyping)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyTyping, SuperSpeedPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry lets each EnterKeyTyping trigger re-enter this state, so the entry
            // action runs again on every keystroke and raises EnterKeyTyping with the newest key
            // given to Fire.
            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKeyTyping)
                .PermitReentry(SuperSpeedPackStateMachineTrigger.EnterKeyTyping)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.DiscountOffer)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyAccept, SuperSpeedPackSellingState.EnterKeyAccept)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(SuperSpeedPackStateMachineTrigger.EnterKeyTyping)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyAccept, SuperSpeedPackSellingState.EnterKeyAccept)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead here, so after EnterKeyAccept the branch the user came from
            // no longer matters: CloseClicked ends the session and SuccessDialogShow opens the
            // success dialog.
            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKeyAccept)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.SuccessDialogShow, SuperSpeedPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Reachable only from Initial, and closing goes straight back to Initial without
            // passing Completed, so the Completed event is not raised on this path.
            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKeyInstalled)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // Both exits lead to Completed, and OnSuccessDialog fires SuccessDialogOkClicked
            // itself, so this state is left as soon as the executor runs that callback.
            _stateMachine.Configure(SuperSpeedPackSellingState.SuccessDialog)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.SuccessDialogOkClicked, SuperSpeedPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            _stateMachine.Configure(SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.CompletedEventFired, SuperSpeedPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                if (null != Completed)
                    Completed();
                // Goes through the public Fire, so CompletedEventFired is pushed and then cleared
                // again when Initial is entered; after a normal finish the stack is empty.
                Fire(SuperSpeedPackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                if (null != SuccessDialog)
                    SuccessDialog(this, EventArgs.Empty);
                // Fires the Stateless machine directly rather than through Fire, so this trigger
                // is not pushed onto _triggersStack and a failure here is not rethrown with a
                // trigger history.
                _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.SuccessDialogOkClicked);
            });
        }

        /// <summary>
        /// Pushes the trigger before firing so that the failing trigger itself appears in the
        /// report. Example from Initial: Fire(OfferShow) moves to Offer; Fire(UrlOpened) is not
        /// permitted there, so Stateless throws InvalidOperationException and this method rethrows
        /// one whose message is the original text, then "Triggers stack:", then UrlOpened and
        /// OfferShow.
        /// </summary>
        public void Fire(SuperSpeedPackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                _triggersStack.Push(trigger);
                // The cast to object sends the whole parameters array as the single argument of
                // the wrapped trigger; entry handlers cast it back to object[] and read element 0.
                _stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
            }
            catch (InvalidOperationException e)
            {
                var message = new StringBuilder();
                message.AppendLine(e.Message);
                message.AppendLine("Triggers stack:");
                SuperSpeedPackStateMachineTrigger triggerFromStack;
                // Popping drains the stack while building the message, so after a failure the
                // history starts empty again even though CurrentState is not reset.
                while (_triggersStack.TryPop(out triggerFromStack))
                    message.AppendLine(triggerFromStack.ToString());
                throw new InvalidOperationException(message.ToString(), e);
            }
        }

        /// <summary>
        /// A new wrapper is built on each call; Stateless matches parameterised triggers by their
        /// enum value, so the instances used in configuration and in Fire refer to the same
        /// trigger.
        /// </summary>
        private StateMachine<SuperSpeedPackSellingState, SuperSpeedPackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
                SuperSpeedPackStateMachineTrigger trigger)
        {
            return new StateMachine<SuperSpeedPackSellingState, SuperSpeedPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
        }

        private void OnUrlFastspringOpening(object param)
        {
            // The offer must be the first parameter passed to Fire; it is unpacked before Execute
            // so the lambda captures the IOffer itself. An empty parameters array makes this index
            // throw IndexOutOfRangeException, which Fire does not catch.
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                if (null != UrlFastspringOpening)
                    UrlFastspringOpening(this, new OfferAcceptedEventArgs(offer));
            });
        }

        private void OnPayPalShoppingCartOpening(object param)
        {
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                if (null != PayPalShoppingCartOpening)
                    PayPalShoppingCartOpening(this, new OfferAcceptedEventArgs(offer));
            });
        }

        private void OnOfferShow()
        {
            _wrapper.Execute(() =>
            {
                if (null != OfferShow)
                    OfferShow(this, EventArgs.Empty);
            });
        }

        private void OnDiscountOfferShow()
        {
            _wrapper.Execute(() =>
            {
                if (null != DiscountOfferShow)
                    DiscountOfferShow(this, EventArgs.Empty);
            });
        }

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() =>
            {
                if (null != EnterKeyShow)
                    EnterKeyShow(this, EventArgs.Empty);
            });
        }

        private void OnEnterKeyTyping(object param)
        {
            // Expects the key string as the first Fire parameter; a non-string value throws
            // InvalidCastException, while a null key casts fine and reaches KeyChangedEventArgs.
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                if (null != EnterKeyTyping)
                    EnterKeyTyping(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnEnterKeyAccept(object param)
        {
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                if (null != EnterKeyAccept)
                    EnterKeyAccept(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnEnterKeyInstalledShow(object param)
        {
            // EnterKeyInstalledShow, fired from Initial, must carry the installed key as its first
            // parameter, the same way as the typing and accept triggers.
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                if (null != EnterKeyInstalled)
                    EnterKeyInstalled(this, new KeyChangedEventArgs(key));
            });
        }

        public string ExportToDotGraph()
        {
            // Returns Stateless's DOT graph text for the configured states and transitions; it
            // fires nothing and leaves CurrentState unchanged.
            return _stateMachine.ToDotGraph();
        }
    }
}
