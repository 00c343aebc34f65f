/*
 * Runs the exit-offer sale flow, with a Stripe shopping cart, as a Stateless state machine.
 * Callers Fire triggers with optional arguments, the constructor's configuration picks the next
 * state, and entry actions raise the matching public events through the injected executor. Besides
 * the offer, PayPal link and key-entry states, a cart branch moves between the cart, a PayPal tab
 * and payment processing. Closing anywhere in that branch leads to EnterKey rather than Initial.
 * Each fired trigger stays on a stack until the next return to Initial, so a failed Fire can list
 * them. Entering Completed fires CompletedEventFired itself to end in Initial.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Packs.StripeExitOfferWithStripe;
using Monetization.Payments;
using Newtonsoft.Json;
using Stateless;
using Toggling;

namespace Monetization.Packs.ExitOfferWithStripe
{
    using State = StripeExitOfferSellingState;
    using Trigger = StripeExitOfferStateMachineTrigger;

    public class StripeExitOfferSaleStateMachine : IStripeExitOfferSaleStateMachine, IDotGraphExportable
    {
        /// <summary>
        /// Every event is raised inside a lambda passed to this executor rather than invoked
        /// directly.
        /// </summary>
        private IExecutor _wrapper;
        /// <summary>
        /// Holds no state of its own: it reads and writes CurrentState through the lambdas given in
        /// the constructor.
        /// </summary>
        private StateMachine<State, Trigger> _stateMachine;
        /// <summary>
        /// Fire pushes every trigger here. Entries are removed when the machine is back in Initial
        /// or a failed Fire drains them into its error message.
        /// </summary>
        private readonly ConcurrentStack<Trigger> _triggersStack = new ConcurrentStack<Trigger>();

        /// <summary>
        /// After construction it changes only through the machine's mutator.
        /// </summary>
        public State CurrentState { get; private set; }

        public event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;

        public event EventHandler OfferShow;

        public event EventHandler EnterKeyShow;

        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;

        public event EventHandler SuccessDialog;

        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        /// <summary>
        /// Raised when PaymentProcessSuccessful moves the machine from PaymentProcessing back to
        /// the cart.
        /// </summary>
        public event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;

        public event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;

        /// <summary>
        /// Raised when PayPalTabOpened moves the machine from the cart to the tab state. Further
        /// PayPalTabOpened triggers while in that state are ignored and raise nothing.
        /// </summary>
        public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        
        public event Action Completed;
        /// <summary>
        /// Raised on every entry into Initial, including the return from Completed.
        /// </summary>
        public event Action OfferDeclined;

        /// <summary>
        /// Raised on every entry into OpenPayPalUrl, whether from Offer or from the PayPal tab.
        /// </summary>
        public event EventHandler CloseStripeShoppingCart;

        /// <summary>
        /// Entry actions run only on transitions, so starting in any state raises no event for that
        /// state.
        /// </summary>
        public StripeExitOfferSaleStateMachine(IExecutor wrapper, State initial = State.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<State, Trigger>(() => CurrentState, s => CurrentState = s);

            // Entry actions run in the order added, so the stack, including a CloseClicked that
            // led here, is cleared before OfferDeclined is raised.
            _stateMachine.Configure(State.Initial)
                .Permit(Trigger.OfferShow, State.Offer)
                .Permit(Trigger.EnterKeyInstalledShow, State.EnterKeyInstalled)
                .OnEntry(_triggersStack.Clear)
                .OnEntry(OnClose);

            _stateMachine.Configure(State.Offer)
                .Permit(Trigger.OfferPayPalButtonClicked, State.OpenPayPalUrl)
                .Permit(Trigger.OfferStripeButtonClicked, State.StripeShoppingCart)
                .Permit(Trigger.OfferAlreadyHaveKeyClicked, State.EnterKey)
                .Permit(Trigger.CloseClicked, State.Initial)
                .OnEntry(OnOfferShow);

            // The trigger-specific action is added first, so UrlPayPalOpening comes before
            // CloseStripeShoppingCart. The second action runs for both entering triggers, and each
            // needs an IOffer as its first argument.
            _stateMachine.Configure(State.OpenPayPalUrl)
                .Permit(Trigger.UrlOpened, State.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(Trigger.OfferPayPalButtonClicked), OnUrlPayPalOpening)
                .OnEntry(CloseStripeShoppingCartView);

            // Only two entering triggers raise events: OfferStripeButtonClicked from Offer, and
            // PaymentProcessSuccessful from processing. Returns after CardPreCheckFail,
            // PaymentProcessFail or PayPalTabClosed raise none.
            _stateMachine.Configure(State.StripeShoppingCart)
                .Permit(Trigger.UrlOpened, State.EnterKey)
                .Permit(Trigger.PayClicked, State.PaymentProcessing)
                .Permit(Trigger.CloseClicked, State.EnterKey)
                .Permit(Trigger.PayPalTabOpened, State.OpenPayPalTab)
                .OnEntryFrom(WrapTriggerWithParameters(Trigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(Trigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);

            // Ignore lets a repeated PayPalTabOpened pass without an exception or a second event.
            // Closing the tab goes back to the cart and raises nothing.
            _stateMachine.Configure(State.OpenPayPalTab)
                .Permit(Trigger.CloseClicked, State.EnterKey)
                .Permit(Trigger.PayPalTabClosed, State.StripeShoppingCart)
                .Permit(Trigger.OfferPayPalButtonClicked, State.OpenPayPalUrl)
                .Ignore(Trigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(Trigger.PayPalTabOpened), OnPayPalTabOpened);

            // Every payment outcome returns to the cart, but only PaymentProcessSuccessful
            // triggers an entry action there, which reads its arguments.
            _stateMachine.Configure(State.PaymentProcessing)
                .Permit(Trigger.CardPreCheckFail, State.StripeShoppingCart)
                .Permit(Trigger.PaymentProcessSuccessful, State.StripeShoppingCart)
                .Permit(Trigger.PaymentProcessFail, State.StripeShoppingCart)
                .Permit(Trigger.CloseClicked, State.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(Trigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

            // EnterKeyGetKey goes back to Offer, whose entry raises OfferShow again.
            _stateMachine.Configure(State.EnterKey)
                .Permit(Trigger.CloseClicked, State.Initial)
                .Permit(Trigger.EnterKeyTyping, State.EnterKeyTyping)
                .Permit(Trigger.EnterKeyGetKey, State.Offer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry re-enters on each EnterKeyTyping, so the typing event fires once per
            // trigger with that trigger's key.
            _stateMachine.Configure(State.EnterKeyTyping)
                .PermitReentry(Trigger.EnterKeyTyping)
                .Permit(Trigger.CloseClicked, State.Initial)
                .Permit(Trigger.EnterKeyAccept, State.EnterKeyAccept)
                .Permit(Trigger.EnterKeyGetKey, State.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(Trigger.EnterKeyTyping), OnEnterKeyTyping);

            // After a key is accepted, CloseClicked leads to Completed, not Initial.
            _stateMachine.Configure(State.EnterKeyAccept)
                .Permit(Trigger.CloseClicked, State.Completed)
                .Permit(Trigger.SuccessDialogShow, State.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(Trigger.EnterKeyAccept), OnEnterKeyAccept);

            _stateMachine.Configure(State.EnterKeyInstalled)
                .Permit(Trigger.CloseClicked, State.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(Trigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            _stateMachine.Configure(State.SuccessDialog)
                .Permit(Trigger.CloseClicked, State.Completed)
                .Permit(Trigger.SuccessDialogOkClicked, State.Completed)
                .OnEntry(OnSuccessDialog);

            // CompletedEventFired is fired from OnCompleted.
            _stateMachine.Configure(State.Completed)
                .Permit(Trigger.CompletedEventFired, State.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// The params array is passed to Stateless as one object, so parameterized entry actions
        /// cast it back to object[].
        /// </summary>
        public void Fire(Trigger trigger, params object[] parameters)
        {
            try
            {
                // Pushed before firing, so a rejected trigger is on top of the stack and is listed
                // first in the error.
                _triggersStack.Push(trigger);
                _stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
            }
            catch (InvalidOperationException e)
            {
                // Stateless signals a trigger not permitted in the current state with
                // InvalidOperationException. Popping lists the newest first: Initial, OfferShow,
                // then PayClicked from Offer lists PayClicked, then OfferShow. The stack ends
                // empty, and the original exception becomes the inner one.
                var message = new StringBuilder();
                message.AppendLine(e.Message);
                message.AppendLine("Triggers stack:");
                while (true)
                {
                    Trigger t;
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

        private void OnStripeShoppingCartOpening(object param)
        {
            // Expects an IOffer as the first argument of OfferStripeButtonClicked.
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() => StripeShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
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

        private void OnStripeShoppingCartPayButtonClicked(object param)
        {
            // Expects the IPaymentInfo given as the first argument of PayClicked.
            var paymentInfo = (IPaymentInfo)((object[])param)[0];
            _wrapper.Execute(() => StripeShoppingCartPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(paymentInfo)));
        }
        
        private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
        {
            var paymentInfo = (IPaymentInfo)((object[])param)[0];
            // The license key is optional. Fire(PaymentProcessSuccessful, info, "K") yields "K",
            // while Fire(PaymentProcessSuccessful, info) yields null.
            var licenseKey = ((object[])param).Length > 1 ? (string)((object[])param)[1] : null;
            _wrapper.Execute(() => StripeShoppingCartPaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(paymentInfo, licenseKey)));
        }

        private void OnCompleted()
        {
            // Completed subscribers run before CompletedEventFired moves the machine to Initial,
            // whose entry clears the stack and raises OfferDeclined.
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(StripeExitOfferStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Fire and the entry actions match on the wrapped trigger value, so making a new wrapper
        /// per call does not matter.
        /// </summary>
        private StateMachine<State, Trigger>.TriggerWithParameters<object> WrapTriggerWithParameters(Trigger trigger)
        {
            return new StateMachine<State, Trigger>.TriggerWithParameters<object>(trigger);
        }

        private void OnPayPalTabOpened(object param)
        {
            // Expects the IPaymentInfo given as the first argument of PayPalTabOpened.
            var paymentInfo = (IPaymentInfo)((object[])param)[0];
            _wrapper.Execute(() => PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(paymentInfo)));
        }

        private void CloseStripeShoppingCartView()
        {
            _wrapper.Execute(() => CloseStripeShoppingCart?.Invoke(this, EventArgs.Empty));
        }

        public string ExportToDotGraph()
        {
            // Returns Stateless's DOT text for the configured transitions.
            return _stateMachine.ToDotGraph();
        }
    }
}
