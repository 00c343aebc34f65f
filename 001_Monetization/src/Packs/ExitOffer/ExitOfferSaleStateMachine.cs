using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.ExitOffer
{
    /// <summary>
    /// Exit offer flow with an in-app card checkout. After the in-app window closes, the key is
    /// either received automatically (at once or after a waiting screen) or entered by hand. PayPal
    /// opens outside the application and always leads to key entry.
    /// </summary>
    public class ExitOfferSaleStateMachine : IExitOfferSaleStateMachine, IDotGraphExportable
    {
        private readonly IExecutor _wrapper;
        private readonly StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger> _stateMachine;
        /// <summary>
        /// This is filled by every Fire call and emptied when the machine is back in Initial or a
        /// failed Fire writes it into its error message.
        /// </summary>
        private readonly ConcurrentStack<ExitOfferStateMachineTrigger> _triggersStack = new ConcurrentStack<ExitOfferStateMachineTrigger>();

        public ExitOfferSellingState CurrentState { get; private set; }

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;

        public event EventHandler OfferShow;

        public event EventHandler EnterKeyShow;
        public event EventHandler EnterReceivedKeyShow;
        public event EventHandler WaitingForKeyShow;

        public event EventHandler InAppClosed;

        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;

        public event EventHandler SuccessDialog;

        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        public event EventHandler EnterKeyTypingClose;

        public event Action Completed;
        public event Action OfferDeclined;

        /// <summary>
        /// The starting state's entry action is not run, because Stateless runs entry actions only
        /// on transitions.
        /// </summary>
        public ExitOfferSaleStateMachine(IExecutor wrapper, ExitOfferSellingState initial = ExitOfferSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // Every entry into Initial but the return from Completed raises OfferDeclined.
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

            _stateMachine.Configure(ExitOfferSellingState.OpenPayPalUrl)
                .Permit(ExitOfferStateMachineTrigger.UrlOpened, ExitOfferSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // UrlOpened means the in-app checkout has been closed again. OfferShow returns to the
            // offer when the checkout could not be opened.
            _stateMachine.Configure(ExitOfferSellingState.OpenFastSpringUrl)
                .Permit(ExitOfferStateMachineTrigger.UrlOpened, ExitOfferSellingState.InAppClosing)
                .Permit(ExitOfferStateMachineTrigger.OfferShow, ExitOfferSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // The InAppClosed handler decides: key already here, key still to come, or no payment
            // seen.
            _stateMachine.Configure(ExitOfferSellingState.InAppClosing)
                .Permit(ExitOfferStateMachineTrigger.KeyRetrievedSuccessfully, ExitOfferSellingState.EnterReceivedKey)
                .Permit(ExitOfferStateMachineTrigger.KeyAutoActivationShow, ExitOfferSellingState.WaitingForKey)
                .Permit(ExitOfferStateMachineTrigger.SuccessfulPaymentNotDetected, ExitOfferSellingState.EnterKey)
                .OnEntry(OnInAppClosed);

            // The buyer has paid, so closing the waiting screen leads to key entry, not to Initial.
            _stateMachine.Configure(ExitOfferSellingState.WaitingForKey)
                .Permit(ExitOfferStateMachineTrigger.KeyRetrievedSuccessfully, ExitOfferSellingState.EnterReceivedKey)
                .Permit(ExitOfferStateMachineTrigger.KeyRetrievalFailed, ExitOfferSellingState.EnterKey)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.EnterKey)
                .OnEntry(OnWaitingForKeyShow);

            // A key or failure that the auto-activation reports after the waiting screen was
            // closed is dropped here instead of being refused.
            _stateMachine.Configure(ExitOfferSellingState.EnterKey)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Initial)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyTyping, ExitOfferSellingState.EnterKeyTyping)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyGetKey, ExitOfferSellingState.Offer)
                .Ignore(ExitOfferStateMachineTrigger.KeyRetrievedSuccessfully)
                .Ignore(ExitOfferStateMachineTrigger.KeyRetrievalFailed)
                .OnEntry(OnEnterKeyShow);

            // The received key is put into the key field and checked as if typed, without leaving
            // the state. The key was paid for, so closing ends the flow rather than declining.
            _stateMachine.Configure(ExitOfferSellingState.EnterReceivedKey)
                .InternalTransition(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.EnterKeyTyping), (param, transition) => OnEnterKeyTyping(param))
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Completed)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyAccept, ExitOfferSellingState.EnterKeyAccept)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyGetKey, ExitOfferSellingState.Offer)
                .OnEntry(OnEnterReceivedKeyShow);

            // Re-entry on each EnterKeyTyping raises EnterKeyTyping again with the newly typed
            // key. Leaving by CloseClicked raises EnterKeyTypingClose before OfferDeclined.
            _stateMachine.Configure(ExitOfferSellingState.EnterKeyTyping)
                .PermitReentry(ExitOfferStateMachineTrigger.EnterKeyTyping)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Initial)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyAccept, ExitOfferSellingState.EnterKeyAccept)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyGetKey, ExitOfferSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping)
                .OnExit(OnEnterKeyTypingExit);

            // Closing after acceptance passes through Completed rather than going straight to
            // Initial.
            _stateMachine.Configure(ExitOfferSellingState.EnterKeyAccept)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Completed)
                .Permit(ExitOfferStateMachineTrigger.SuccessDialogShow, ExitOfferSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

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
        /// True while the key on screen is the one received after the in-app payment, so it is
        /// read before EnterKeyAccept is fired.
        /// </summary>
        public bool HasKeyBeenActivatedAutomatically()
        {
            return CurrentState == ExitOfferSellingState.EnterReceivedKey;
        }

        /// <summary>
        /// The parameters array itself is passed on as the single object argument, so handlers cast
        /// param back to object[]. A trigger whose handler reads element 0 must be fired with at
        /// least one parameter of the expected type.
        /// </summary>
        public void Fire(ExitOfferStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                _triggersStack.Push(trigger);
                _stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
            }
            catch (InvalidOperationException e)
            {
                // The new message lists the triggers newest first, and the stack ends empty.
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

        /// <summary>
        /// A sale that ended in Completed was not declined.
        /// </summary>
        private void OnClose(StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>.Transition transition)
        {
            if (transition.Trigger == ExitOfferStateMachineTrigger.CompletedEventFired) return;
            _wrapper.Execute(() => OfferDeclined?.Invoke());
        }

        private void OnUrlFastspringOpening(object param)
        {
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnUrlPayPalOpening(object param)
        {
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() => UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnInAppClosed()
        {
            _wrapper.Execute(() => InAppClosed?.Invoke(this, EventArgs.Empty));
        }

        private void OnWaitingForKeyShow()
        {
            _wrapper.Execute(() => WaitingForKeyShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnEnterReceivedKeyShow()
        {
            _wrapper.Execute(() => EnterReceivedKeyShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnEnterKeyTyping(object param)
        {
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnEnterKeyTypingExit(StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>.Transition transition)
        {
            if (transition.Trigger != ExitOfferStateMachineTrigger.CloseClicked) return;
            _wrapper.Execute(() => EnterKeyTypingClose?.Invoke(this, EventArgs.Empty));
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

        /// <summary>
        /// Completed is raised while the state is still Completed. CompletedEventFired then returns
        /// the machine to Initial.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(ExitOfferStateMachineTrigger.CompletedEventFired);
            });
        }

        /// <summary>
        /// The host's dialog is over when the SuccessDialog handlers return, so the OK trigger is
        /// fired right after them and the sale completes.
        /// </summary>
        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
                _stateMachine.Fire(ExitOfferStateMachineTrigger.SuccessDialogOkClicked);
            });
        }

        private StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(ExitOfferStateMachineTrigger trigger)
        {
            return new StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>.TriggerWithParameters<object>(trigger);
        }

        public string ExportToDotGraph()
        {
            return _stateMachine.ToDotGraph();
        }
    }
}
