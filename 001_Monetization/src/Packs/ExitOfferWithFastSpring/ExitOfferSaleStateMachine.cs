/*
 * Drives an exit-offer sale flow as a Stateless state machine. Callers call Fire with a trigger
 * and optional arguments, and the transitions set up in the constructor pick the next state. Entry
 * actions then turn each arrival into one of the public events, raised through the injected
 * executor. The machine reads and writes CurrentState through accessor and mutator lambdas. Every
 * trigger is also pushed onto a stack that is cleared on each return to Initial, so a failed Fire
 * can list the triggers since the last reset. Entering Completed raises Completed and then fires
 * CompletedEventFired itself, so the flow ends back in Initial.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.ExitOfferWithFastSpring
{
    public class ExitOfferSaleStateMachine : IExitOfferSaleStateMachine, IDotGraphExportable
    {
        /// <summary>
        /// Every event below is raised inside a lambda handed to this executor rather than invoked
        /// directly.
        /// </summary>
        private IExecutor _wrapper;
        /// <summary>
        /// Built over accessor and mutator lambdas, so the machine holds no state of its own and
        /// reads CurrentState on each Fire.
        /// </summary>
        private StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger> _stateMachine;
        /// <summary>
        /// This is filled by every Fire call and emptied when the machine is back in Initial or a
        /// failed Fire writes it into its error message.
        /// </summary>
        private readonly ConcurrentStack<ExitOfferStateMachineTrigger> _triggersStack = new ConcurrentStack<ExitOfferStateMachineTrigger>();

        /// <summary>
        /// After construction it changes only through the machine's mutator.
        /// </summary>
        public ExitOfferSellingState CurrentState { get; private set; }

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;

        public event EventHandler OfferShow;

        public event EventHandler EnterKeyShow;

        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;

        public event EventHandler SuccessDialog;

        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;


        public event Action Completed;
        /// <summary>
        /// Raised on every entry into Initial, including the return from Completed, so a finished
        /// sale raises Completed and then this.
        /// </summary>
        public event Action OfferDeclined;

        /// <summary>
        /// Stateless runs entry actions only on transitions, so starting in any state raises no
        /// event for that state.
        /// </summary>
        public ExitOfferSaleStateMachine(IExecutor wrapper, ExitOfferSellingState initial = ExitOfferSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // Entry actions run in the order added, so the stack is cleared before OfferDeclined
            // is raised. A CloseClicked that leads here is pushed by Fire and then cleared with
            // the rest.
            _stateMachine.Configure(ExitOfferSellingState.Initial)
                .Permit(ExitOfferStateMachineTrigger.OfferShow, ExitOfferSellingState.Offer)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyInstalledShow, ExitOfferSellingState.EnterKeyInstalled)
                .OnEntry(_triggersStack.Clear)
                .OnEntry(OnClose);

            _stateMachine.Configure(ExitOfferSellingState.Offer)
                .Permit(ExitOfferStateMachineTrigger.OfferPayPalButtonClicked, ExitOfferSellingState.OpenPayPalUrl)
                .Permit(ExitOfferStateMachineTrigger.OfferFastSpringButtonClicked, ExitOfferSellingState.OpenFastSpringUrl)
                .Permit(ExitOfferStateMachineTrigger.OfferAlreadyHaveKeyClicked, ExitOfferSellingState.EnterKey)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Initial)
                .OnEntry(OnOfferShow);

            // UrlOpened is the only way on, so CloseClicked here makes Fire throw. The entry
            // action needs an IOffer as the first Fire argument.
            _stateMachine.Configure(ExitOfferSellingState.OpenPayPalUrl)
                .Permit(ExitOfferStateMachineTrigger.UrlOpened, ExitOfferSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            _stateMachine.Configure(ExitOfferSellingState.OpenFastSpringUrl)
                .Permit(ExitOfferStateMachineTrigger.UrlOpened, ExitOfferSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // EnterKeyGetKey goes back to Offer, whose entry raises OfferShow again.
            _stateMachine.Configure(ExitOfferSellingState.EnterKey)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Initial)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyTyping, ExitOfferSellingState.EnterKeyTyping)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyGetKey, ExitOfferSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry makes each EnterKeyTyping re-enter this state. OnEnterKeyTyping
            // therefore runs once per trigger with that trigger's string, including the first
            // arrival from EnterKey.
            _stateMachine.Configure(ExitOfferSellingState.EnterKeyTyping)
                .PermitReentry(ExitOfferStateMachineTrigger.EnterKeyTyping)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Initial)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyAccept, ExitOfferSellingState.EnterKeyAccept)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyGetKey, ExitOfferSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Once a key is accepted, CloseClicked leads to Completed rather than Initial.
            _stateMachine.Configure(ExitOfferSellingState.EnterKeyAccept)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Completed)
                .Permit(ExitOfferStateMachineTrigger.SuccessDialogShow, ExitOfferSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Reachable only from Initial. The key string given with EnterKeyInstalledShow becomes
            // the EnterKeyInstalled event's key.
            _stateMachine.Configure(ExitOfferSellingState.EnterKeyInstalled)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            _stateMachine.Configure(ExitOfferSellingState.SuccessDialog)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Completed)
                .Permit(ExitOfferStateMachineTrigger.SuccessDialogOkClicked, ExitOfferSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            _stateMachine.Configure(ExitOfferSellingState.Completed)
                .Permit(ExitOfferStateMachineTrigger.CompletedEventFired, ExitOfferSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// The params array is handed to Stateless as a single object argument, which is why each
        /// parameterized entry action casts it back to object[] and reads index 0.
        /// </summary>
        public void Fire(ExitOfferStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // Pushed before firing, so a rejected trigger is on top of the stack and is listed
                // first.
                _triggersStack.Push(trigger);
                _stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
            }
            catch (InvalidOperationException e)
            {
                // Stateless rejects a trigger not permitted in the current state with
                // InvalidOperationException. Popping lists the newest first: after OfferShow,
                // firing EnterKeyAccept from Offer lists EnterKeyAccept and then OfferShow. The
                // stack ends empty, and the original exception becomes the inner one.
                var message = new StringBuilder();
                message.AppendLine(e.Message);
                message.AppendLine("Triggers stack:");
                while (true)
                {
                    ExitOfferStateMachineTrigger t;
                    if (!_triggersStack.TryPop(out t)) break;
                    message.AppendLine(t.ToString());
                }

                throw new InvalidOperationException(message.ToString(), e);
            }
        }

        private void OnOfferShow()
        {
            _wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnClose()
        {
            _wrapper.Execute(() => OfferDeclined?.Invoke());
        }

        private void OnUrlFastspringOpening(object param)
        {
            // Firing with no arguments fails at the index with an exception that Fire does not
            // catch, so no message with the trigger list is built.
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnUrlPayPalOpening(object param)
        {
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() => UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnEnterKeyTyping(object param)
        {
            // The key is the first Fire argument, cast to string; a null argument gives a null
            // key.
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnEnterKeyAccept(object param)
        {
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() => EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnEnterKeyInstalledShow(object param)
        {
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnCompleted()
        {
            // Completed subscribers run before CompletedEventFired moves the machine to Initial,
            // whose entry clears the stack and raises OfferDeclined.
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(ExitOfferStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// A new wrapper is made on each call. Entry actions and Fire match on the wrapped trigger
        /// value, not on the wrapper object.
        /// </summary>
        private StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(ExitOfferStateMachineTrigger trigger)
        {
            return new StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>.TriggerWithParameters<object>(trigger);
        }

        public string ExportToDotGraph()
        {
            // Returns Stateless's DOT text for the transitions configured in the constructor.
            return _stateMachine.ToDotGraph();
        }
    }
}
