using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.Mega
{
	using State = MegaPackEverywhereSellingState;
	using Trigger = MegaPackEverywhereStateMachineTrigger;

	/// <summary>
	/// Sales flow for the mega pack. PayPal opens an external page and falls back to key entry.
	/// The FastSpring checkout may run in-app: once it closes, the host reports whether a paid key
	/// can be fetched automatically, and the flow waits for that key or falls back to key entry.
	/// Closing the full offer leads to a discount offer, whose steps have FromDiscount copies.
	/// </summary>
	public class MegaPackEverywhereStateMachine : IMegaPackEverywhereStateMachine, IDotGraphExportable
	{
		private readonly IExecutor _wrapper;
		private readonly StateMachine<State, Trigger> _stateMachine;

		/// <summary>
		/// The bool is true when the button was clicked on the discount offer.
		/// </summary>
		public event Action<OfferAcceptedEventArgs, bool> UrlFastspringOpening;
		public event Action<OfferAcceptedEventArgs, bool> UrlPayPalOpening;
		public event EventHandler OfferShow;
		public event EventHandler DiscountOfferShow;
		public event EventHandler EnterKeyShow;
		public event EventHandler EnterKeyTypingClose;
		public event EventHandler EnterReceivedKeyShow;
		public event EventHandler WaitingForKeyShow;
		public event EventHandler InAppClosed;
		public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
		public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
		public event EventHandler SuccessDialog;
		public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
		public event Action Completed;

		/// <summary>
		/// Every trigger passed to Fire is kept here until the machine is back in Initial or a
		/// refused transition drains it into the error message.
		/// </summary>
		private readonly ConcurrentStack<Trigger> _triggersStack = new ConcurrentStack<Trigger>();

		public MegaPackEverywhereStateMachine(IExecutor wrapper, State initial = State.Initial)
		{
			_wrapper = wrapper;

			CurrentState = initial;
			_stateMachine = new StateMachine<State, Trigger>(() => CurrentState, (s) => CurrentState = s);

			_stateMachine.Configure(State.Initial)
				.Permit(Trigger.OfferShow, State.Offer)
				.Permit(Trigger.EnterKeyInstalledShow, State.EnterKeyInstalled)
				.OnEntry(_triggersStack.Clear);

			_stateMachine.Configure(State.Offer)
				.Permit(Trigger.OfferPayPalButtonClicked, State.OpenPayPalUrl)
				.Permit(Trigger.OfferFastSpringButtonClicked, State.OpenFastSpringUrl)
				.Permit(Trigger.OfferAlreadyHaveKeyClicked, State.EnterKey)
				.Permit(Trigger.CloseClicked, State.DiscountOffer)
				.OnEntry(OnOfferShow);

			_stateMachine.Configure(State.DiscountOffer)
				.Permit(Trigger.OfferPayPalButtonClicked, State.OpenPayPalUrlFromDiscount)
				.Permit(Trigger.OfferFastSpringButtonClicked, State.OpenFastSpringUrlFromDiscount)
				.Permit(Trigger.OfferAlreadyHaveKeyClicked, State.EnterKeyFromDiscount)
				.Permit(Trigger.CloseClicked, State.Completed)
				.OnEntry(OnDiscountOfferShow);

			_stateMachine.Configure(State.OpenPayPalUrl)
				.Permit(Trigger.UrlOpened, State.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(Trigger.OfferPayPalButtonClicked), param => OnUrlPayPalOpening(param, false));

			_stateMachine.Configure(State.OpenPayPalUrlFromDiscount)
				.Permit(Trigger.UrlOpened, State.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(Trigger.OfferPayPalButtonClicked), param => OnUrlPayPalOpening(param, true));

			// UrlOpened comes once the checkout has been shown (for the in-app one, once its
			// window is closed). OfferShow comes when the in-app checkout could not be opened and
			// goes back to the offer the button was on.
			_stateMachine.Configure(State.OpenFastSpringUrl)
				.Permit(Trigger.UrlOpened, State.InAppClosing)
				.Permit(Trigger.OfferShow, State.Offer)
				.OnEntryFrom(WrapTriggerWithParameters(Trigger.OfferFastSpringButtonClicked), param => OnUrlFastspringOpening(param, false));

			_stateMachine.Configure(State.OpenFastSpringUrlFromDiscount)
				.Permit(Trigger.UrlOpened, State.InAppClosingFromDiscount)
				.Permit(Trigger.OfferShow, State.DiscountOffer)
				.OnEntryFrom(WrapTriggerWithParameters(Trigger.OfferFastSpringButtonClicked), param => OnUrlFastspringOpening(param, true));

			// InAppClosed asks the host whether the payment went through: a key that has already
			// arrived is shown at once, a detected payment waits for its key, anything else goes
			// to key entry.
			_stateMachine.Configure(State.InAppClosing)
				.Permit(Trigger.KeyRetrievedSuccessfully, State.EnterReceivedKey)
				.Permit(Trigger.KeyAutoActivationShow, State.WaitingForKey)
				.Permit(Trigger.SuccessfulPaymentNotDetected, State.EnterKey)
				.OnEntry(OnInAppClosed);

			_stateMachine.Configure(State.InAppClosingFromDiscount)
				.Permit(Trigger.KeyRetrievedSuccessfully, State.EnterReceivedKey)
				.Permit(Trigger.KeyAutoActivationShow, State.WaitingForKeyFromDiscount)
				.Permit(Trigger.SuccessfulPaymentNotDetected, State.EnterKeyFromDiscount)
				.OnEntry(OnInAppClosed);

			// Closing the waiting screen gives up on the key and leaves key entry open for it.
			_stateMachine.Configure(State.WaitingForKey)
				.Permit(Trigger.KeyRetrievedSuccessfully, State.EnterReceivedKey)
				.Permit(Trigger.KeyRetrievalFailed, State.EnterKey)
				.Permit(Trigger.CloseClicked, State.EnterKey)
				.OnEntry(OnWaitingForKeyShow);

			_stateMachine.Configure(State.WaitingForKeyFromDiscount)
				.Permit(Trigger.KeyRetrievedSuccessfully, State.EnterReceivedKey)
				.Permit(Trigger.KeyRetrievalFailed, State.EnterKeyFromDiscount)
				.Permit(Trigger.CloseClicked, State.EnterKeyFromDiscount)
				.OnEntry(OnWaitingForKeyShow);

			// The key was paid for, so closing ends the flow. Edits to the shown key are
			// validated without leaving the state, so the key still counts as received.
			_stateMachine.Configure(State.EnterReceivedKey)
				.InternalTransition(WrapTriggerWithParameters(Trigger.EnterKeyTyping), (param, transition) => OnEnterKeyTyping(param))
				.Permit(Trigger.EnterKeyAccept, State.EnterKeyAccept)
				.Permit(Trigger.CloseClicked, State.Completed)
				.OnEntry(OnEnterReceivedKeyShow);

			// A key or failure that the auto-activation reports after the waiting screen was
			// closed is dropped here instead of being refused.
			_stateMachine.Configure(State.EnterKey)
				.Permit(Trigger.CloseClicked, State.DiscountOffer)
				.Permit(Trigger.EnterKeyTyping, State.EnterKeyTyping)
				.Permit(Trigger.EnterKeyGetKey, State.Offer)
				.Ignore(Trigger.KeyRetrievedSuccessfully)
				.Ignore(Trigger.KeyRetrievalFailed)
				.OnEntry(OnEnterKeyShow);

			_stateMachine.Configure(State.EnterKeyFromDiscount)
				.Permit(Trigger.CloseClicked, State.Completed)
				.Permit(Trigger.EnterKeyTyping, State.EnterKeyTypingFromDiscount)
				.Permit(Trigger.EnterKeyGetKey, State.DiscountOffer)
				.Ignore(Trigger.KeyRetrievedSuccessfully)
				.Ignore(Trigger.KeyRetrievalFailed)
				.OnEntry(OnEnterKeyShow);

			// PermitReentry makes every keystroke re-raise EnterKeyTyping with the current key.
			_stateMachine.Configure(State.EnterKeyTyping)
				.PermitReentry(Trigger.EnterKeyTyping)
				.Permit(Trigger.CloseClicked, State.DiscountOffer)
				.Permit(Trigger.EnterKeyAccept, State.EnterKeyAccept)
				.Permit(Trigger.EnterKeyGetKey, State.Offer)
				.OnEntryFrom(WrapTriggerWithParameters(Trigger.EnterKeyTyping), OnEnterKeyTyping)
				.OnExit(OnEnterKeyTypingExit);

			_stateMachine.Configure(State.EnterKeyTypingFromDiscount)
				.PermitReentry(Trigger.EnterKeyTyping)
				.Permit(Trigger.CloseClicked, State.Completed)
				.Permit(Trigger.EnterKeyAccept, State.EnterKeyAccept)
				.Permit(Trigger.EnterKeyGetKey, State.DiscountOffer)
				.OnEntryFrom(WrapTriggerWithParameters(Trigger.EnterKeyTyping), OnEnterKeyTyping)
				.OnExit(OnEnterKeyTypingExit);

			_stateMachine.Configure(State.EnterKeyAccept)
				.Permit(Trigger.CloseClicked, State.Completed)
				.Permit(Trigger.SuccessDialogShow, State.SuccessDialog)
				.OnEntryFrom(WrapTriggerWithParameters(Trigger.EnterKeyAccept), OnEnterKeyAccept);

			// CloseClicked returns straight to Initial, so Completed is never raised on this path.
			_stateMachine.Configure(State.EnterKeyInstalled)
				.Permit(Trigger.CloseClicked, State.Initial)
				.OnEntryFrom(WrapTriggerWithParameters(Trigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

			_stateMachine.Configure(State.SuccessDialog)
				.Permit(Trigger.CloseClicked, State.Completed)
				.Permit(Trigger.SuccessDialogOkClicked, State.Completed)
				.OnEntry(OnSuccessDialog);

			_stateMachine.Configure(State.Completed)
				.Permit(Trigger.CompletedEventFired, State.Initial)
				.OnEntry(OnCompleted);
		}

		public State CurrentState { get; private set; }

		/// <summary>
		/// True while the key fetched after an in-app payment is shown, so the host can tell its
		/// acceptance from a typed key's.
		/// </summary>
		public bool HasKeyBeenActivatedAutomatically()
		{
			return CurrentState == State.EnterReceivedKey;
		}

		/// <summary>
		/// Completed handlers run first, then CompletedEventFired returns the machine to Initial
		/// for reuse.
		/// </summary>
		private void OnCompleted()
		{
			_wrapper.Execute(() =>
				                 {
					                 Completed?.Invoke();
					                 Fire(Trigger.CompletedEventFired);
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
				_stateMachine.Fire(Trigger.SuccessDialogOkClicked);
			});
		}

		/// <summary>
		/// Each trigger is sent with the whole parameters array as its single argument; the entry
		/// handlers read element 0.
		/// </summary>
		public void Fire(Trigger trigger, params object[] parameters)
		{
			try
			{
				_triggersStack.Push(trigger);
				_stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
			}
			catch (InvalidOperationException e)
			{
				var errorInformation = new StringBuilder();

				errorInformation.AppendLine(e.Message);
				errorInformation.AppendLine("Triggers stack:");
				// Popped newest first, so the refused trigger leads, and the loop empties the
				// history.
				while (true)
				{
					Trigger trig;
					if (!_triggersStack.TryPop(out trig)) break;
					errorInformation.AppendLine(trig.ToString());
				}

				throw new InvalidOperationException(errorInformation.ToString(), e);
			}
		}

		private StateMachine<State, Trigger>.TriggerWithParameters<object> WrapTriggerWithParameters(Trigger trigger)
		{
			return new StateMachine<State, Trigger>.TriggerWithParameters<object>(trigger);
		}

		private void OnUrlPayPalOpening(object param, bool fromDiscount)
		{
			var parameters = (object[]) param;
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => UrlPayPalOpening?.Invoke(new OfferAcceptedEventArgs(offer), fromDiscount));
		}

		private void OnUrlFastspringOpening(object param, bool fromDiscount)
		{
			var parameters = (object[]) param;
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => UrlFastspringOpening?.Invoke(new OfferAcceptedEventArgs(offer), fromDiscount));
		}

		private void OnOfferShow()
		{
			_wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnDiscountOfferShow()
		{
			_wrapper.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnInAppClosed()
		{
			_wrapper.Execute(() => InAppClosed?.Invoke(this, EventArgs.Empty));
		}

		private void OnWaitingForKeyShow()
		{
			_wrapper.Execute(() => WaitingForKeyShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterReceivedKeyShow()
		{
			_wrapper.Execute(() => EnterReceivedKeyShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterKeyShow()
		{
			_wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterKeyTyping(object param)
		{
			var parameters = (object[]) param;
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		/// <summary>
		/// Only a close leaves key typing with EnterKeyTypingClose; accepting, asking for a key or
		/// the next keystroke does not.
		/// </summary>
		private void OnEnterKeyTypingExit(StateMachine<State, Trigger>.Transition transition)
		{
			if (transition.Trigger == Trigger.CloseClicked)
				_wrapper.Execute(() => EnterKeyTypingClose?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterKeyAccept(object param)
		{
			var parameters = (object[]) param;
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		private void OnEnterKeyInstalledShow(object param)
		{
			var parameters = (object[]) param;
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		public string ExportToDotGraph()
		{
			return _stateMachine.ToDotGraph();
		}
	}
}
