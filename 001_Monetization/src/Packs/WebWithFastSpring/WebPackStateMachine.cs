/*
 * Runs the Web Pack sales dialog as a Stateless state machine with the same states, triggers and
 * events as the Super Speed Pack machine, keeping its state only in CurrentState. Fire records
 * each trigger, then passes it and its argument array to the machine. Entry actions unpack the
 * first argument where one is needed and raise the matching event through the injected executor. A
 * session moves from the first offer to the discount offer on close, never the other way. Reaching
 * Completed, directly or through the success dialog, chains back to Initial once the executor runs
 * the callbacks, and entering Initial clears the trigger history.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Monetization.Payments;
using Stateless;
using Common.Tools;


namespace Monetization.Packs.WebWithFastSpring
{
    /// <summary>
    /// State machine for selling Web Pack
    /// </summary>
    public class WebPackStateMachine : IWebPackStateMachine, IDotGraphExportable
    {
        /// <summary>
        /// Every trigger passed to Fire is pushed here, and nothing is popped when Fire succeeds.
        /// It therefore holds the trigger history since the last return to Initial or failed Fire,
        /// which both empty it. A failure lists that history newest first.
        /// </summary>
        private readonly ConcurrentStack<WebPackStateMachineTrigger> _triggersStack = new ConcurrentStack<WebPackStateMachineTrigger>();

        /// <summary>
        /// Every event, and the follow-up triggers fired from the SuccessDialog and Completed entry
        /// actions, run inside _wrapper.Execute, so their timing follows this executor.
        /// </summary>
        private readonly IExecutor _wrapper;

        /// <summary>
        /// The getter and setter lambdas make CurrentState the one place the state lives, so the
        /// machine and callers read the same value.
        /// </summary>
        private readonly StateMachine<WebPackSellingState, WebPackStateMachineTrigger> _stateMachine;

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
        /// A plain Action rather than an EventHandler, so subscribers get no sender or arguments;
        /// it is raised just before CompletedEventFired sends the machine to Initial.
        /// </summary>
        public event Action Completed;

        /// <summary>
        /// Assigning the initial state before the machine exists runs no entry action, so starting
        /// in a state such as Offer raises no OfferShow until that state is entered again.
        /// </summary>
        public WebPackStateMachine(IExecutor wrapper, WebPackSellingState initial = WebPackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<WebPackSellingState, WebPackStateMachineTrigger>(
                () => CurrentState, s => CurrentState = s);

            // Besides the offer, only an already installed key can leave Initial, and entering
            // Initial is the normal point where the trigger history is reset.
            _stateMachine.Configure(WebPackSellingState.Initial)
                .Permit(WebPackStateMachineTrigger.OfferShow, WebPackSellingState.Offer)
                .Permit(WebPackStateMachineTrigger.EnterKeyInstalledShow, WebPackSellingState.EnterKeyInstalled)
                .OnEntry(_triggersStack.Clear);

            _stateMachine.Configure(WebPackSellingState.Offer)
                .Permit(WebPackStateMachineTrigger.OfferPayPalButtonClicked, WebPackSellingState.OpenPayPalUrl)
                .Permit(WebPackStateMachineTrigger.OfferFastSpringButtonClicked, WebPackSellingState.OpenFastSpringUrl)
                .Permit(WebPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, WebPackSellingState.EnterKey)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Every exit from the discount offer goes to a FromDiscount state or to Completed,
            // which keeps the session inside the discount branch.
            _stateMachine.Configure(WebPackSellingState.DiscountOffer)
                .Permit(WebPackStateMachineTrigger.OfferPayPalButtonClicked, WebPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(WebPackStateMachineTrigger.OfferFastSpringButtonClicked, WebPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(WebPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, WebPackSellingState.EnterKeyFromDiscount)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // Reached only by OfferPayPalButtonClicked, whose argument array is handed to
            // OnPayPalShoppingCartOpening; the single exit, UrlOpened, leads to key entry.
            _stateMachine.Configure(WebPackSellingState.OpenPayPalUrl)
                .Permit(WebPackStateMachineTrigger.UrlOpened, WebPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

            _stateMachine.Configure(WebPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(WebPackStateMachineTrigger.UrlOpened, WebPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

            _stateMachine.Configure(WebPackSellingState.OpenFastSpringUrl)
                .Permit(WebPackStateMachineTrigger.UrlOpened, WebPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            _stateMachine.Configure(WebPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(WebPackStateMachineTrigger.UrlOpened, WebPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Closing the plain key screen shows the discount offer and EnterKeyGetKey goes back
            // to Offer; in EnterKeyFromDiscount the same triggers go to Completed and
            // DiscountOffer.
            _stateMachine.Configure(WebPackSellingState.EnterKey)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.DiscountOffer)
                .Permit(WebPackStateMachineTrigger.EnterKeyTyping, WebPackSellingState.EnterKeyTyping)
                .Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            _stateMachine.Configure(WebPackSellingState.EnterKeyFromDiscount)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
                .Permit(WebPackStateMachineTrigger.EnterKeyTyping, WebPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // Re-entry on EnterKeyTyping runs the entry action again for every trigger, so each
            // keystroke reported through Fire raises EnterKeyTyping with that key.
            _stateMachine.Configure(WebPackSellingState.EnterKeyTyping)
                .PermitReentry(WebPackStateMachineTrigger.EnterKeyTyping)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.DiscountOffer)
                .Permit(WebPackStateMachineTrigger.EnterKeyAccept, WebPackSellingState.EnterKeyAccept)
                .Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            _stateMachine.Configure(WebPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(WebPackStateMachineTrigger.EnterKeyTyping)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
                .Permit(WebPackStateMachineTrigger.EnterKeyAccept, WebPackSellingState.EnterKeyAccept)
                .Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Shared by both typing states; from here closing always completes the session,
            // whichever offer the user came from.
            _stateMachine.Configure(WebPackSellingState.EnterKeyAccept)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
                .Permit(WebPackStateMachineTrigger.SuccessDialogShow, WebPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Only Initial leads here, and CloseClicked returns directly to Initial, so neither
            // SuccessDialog nor Completed is raised on this path.
            _stateMachine.Configure(WebPackSellingState.EnterKeyInstalled)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // OnSuccessDialog fires SuccessDialogOkClicked on its own, so this state moves on to
            // Completed as soon as the executor runs it.
            _stateMachine.Configure(WebPackSellingState.SuccessDialog)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
                .Permit(WebPackStateMachineTrigger.SuccessDialogOkClicked, WebPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            _stateMachine.Configure(WebPackSellingState.Completed)
                .Permit(WebPackStateMachineTrigger.CompletedEventFired, WebPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                if (null != Completed)
                    Completed();
                // Fired through the public Fire, so the trigger is recorded and then wiped when
                // Initial is entered, leaving an empty history after each normal finish.
                Fire(WebPackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                if (null != SuccessDialog)
                    SuccessDialog(this, EventArgs.Empty);
                // Bypasses the public Fire, so SuccessDialogOkClicked is never pushed onto
                // _triggersStack and a failure here is rethrown without the trigger list.
                _stateMachine.Fire(WebPackStateMachineTrigger.SuccessDialogOkClicked);
            });
        }

        /// <summary>
        /// Written only through the setter lambda given to the Stateless machine and by the
        /// constructor.
        /// </summary>
        public WebPackSellingState CurrentState { get; private set; }

        /// <summary>
        /// The trigger is pushed first so a rejected trigger still appears in the report. Example:
        /// in Initial, Fire(OfferShow) then Fire(CloseClicked) reaches DiscountOffer;
        /// Fire(UrlOpened) is then rejected, and the rethrown message ends with UrlOpened,
        /// CloseClicked, OfferShow after "Triggers stack:".
        /// </summary>
        public void Fire(WebPackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                _triggersStack.Push(trigger);
                // Passing parameters as one object keeps the whole array together as the wrapped
                // trigger's single argument, which entry handlers cast back to object[].
                _stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
            }
            catch (InvalidOperationException e)
            {
                var message = new StringBuilder();
                message.AppendLine(e.Message);
                message.AppendLine("Triggers stack:");
                WebPackStateMachineTrigger triggerFromStack;
                // TryPop empties the stack while building the message, so the next report starts
                // from an empty history even though the machine keeps its state.
                while (_triggersStack.TryPop(out triggerFromStack))
                    message.AppendLine(triggerFromStack.ToString());
                throw new InvalidOperationException(message.ToString(), e);
            }
        }

        /// <summary>
        /// Each call makes a fresh wrapper; Stateless identifies parameterised triggers by their
        /// enum value, so configuration and firing still match.
        /// </summary>
        private StateMachine<WebPackSellingState, WebPackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
                WebPackStateMachineTrigger trigger)
        {
            return new StateMachine<WebPackSellingState, WebPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
        }


        private void OnPayPalShoppingCartOpening(object param)
        {
            // Needs the IOffer as the first Fire parameter, unpacked before Execute so the lambda
            // captures the offer; with no parameters the index throws IndexOutOfRangeException,
            // which Fire does not catch.
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                if (null != PayPalShoppingCartOpening)
                    PayPalShoppingCartOpening(this, new OfferAcceptedEventArgs(offer));
            });
        }

        private void OnUrlFastspringOpening(object param)
        {
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                if (null != UrlFastspringOpening)
                    UrlFastspringOpening(this, new OfferAcceptedEventArgs(offer));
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
            // The first Fire parameter must be the key string; a value of another type throws
            // InvalidCastException before the event is queued, while null passes the cast.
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
            // EnterKeyInstalledShow must be fired from Initial with the installed key as its first
            // parameter.
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                if (null != EnterKeyInstalled)
                    EnterKeyInstalled(this, new KeyChangedEventArgs(key));
            });
        }

        public string ExportToDotGraph()
        {
            // Returns the DOT graph text Stateless builds from the configured transitions, without
            // firing any trigger.
            return _stateMachine.ToDotGraph();
        }
    }
}
