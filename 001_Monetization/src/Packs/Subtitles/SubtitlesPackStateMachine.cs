/*
 * Drives the subtitles sales dialog with a Stateless machine that stores its state in
 * CurrentState. Callers feed UI actions to Fire with the offer or key as the first extra argument,
 * and each entry action unpacks it and raises a public event through the IExecutor. A sale runs
 * from the offer through a payment page to key entry, typing, acceptance and a success dialog. A
 * close on the full offer, key entry or typing screens moves to the discount branch, and a close
 * there finishes. Completed triggers its own return to Initial, where the trigger history kept for
 * errors is emptied.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.Subtitles
{
	/// <summary>
	/// Sales flow for the subtitles pack. Payment buttons open external pages and then fall back to
	/// key entry. Closing the full offer leads to a discount offer before the flow completes.
	/// </summary>
	public class SubtitlesPackStateMachine : ISubtitlesPackStateMachine, IDotGraphExportable
	{
		/// <summary>
		/// All public events are raised inside actions passed to this executor's Execute, none
		/// straight from a transition.
		/// </summary>
		private readonly IExecutor _wrapper;
		private readonly StateMachine<SubtitlesPackSellingState, SubtitlesPackStateMachineTrigger> _stateMachine;

		public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
		public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
		public event EventHandler OfferShow;
		public event EventHandler DiscountOfferShow;
		public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
		public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
		public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
		public event EventHandler EnterKeyShow;
		public event EventHandler SuccessDialog;
		public event Action Completed;

		/// <summary>
		/// Every trigger passed to Fire is kept here until the machine is back in Initial or a
		/// refused transition drains it into the error message.
		/// </summary>
		private readonly ConcurrentStack<SubtitlesPackStateMachineTrigger> _triggersStack = new ConcurrentStack<SubtitlesPackStateMachineTrigger>();

		/// <summary>
		/// PayClicked and CardPreCheckFail lead nowhere: the card button opens the FastSpring page like
		/// the PayPal one.
		/// </summary>
		public SubtitlesPackStateMachine(IExecutor wrapper, SubtitlesPackSellingState initial = SubtitlesPackSellingState.Initial)
		{
			_wrapper = wrapper;

			CurrentState = initial;
			// State lives only in CurrentState, read and written through these delegates, so it
			// must be set before this line. No entry action runs for the starting state during
			// construction.
			_stateMachine = new StateMachine<SubtitlesPackSellingState, SubtitlesPackStateMachineTrigger>(() => CurrentState, (s) => CurrentState = s);

			// The entry action empties the trigger history on every arrival in Initial.
			// EnterKeyInstalledShow needs the installed key as its first argument.
			_stateMachine.Configure(SubtitlesPackSellingState.Initial)
				.Permit(SubtitlesPackStateMachineTrigger.OfferShow, SubtitlesPackSellingState.Offer)
				.Permit(SubtitlesPackStateMachineTrigger.EnterKeyInstalledShow, SubtitlesPackSellingState.EnterKeyInstalled)
				.OnEntry(_triggersStack.Clear);

			// A close here opens the discount offer rather than ending the sale.
			_stateMachine.Configure(SubtitlesPackSellingState.Offer)
				.Permit(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, SubtitlesPackSellingState.OpenPayPalUrl)
				.Permit(SubtitlesPackStateMachineTrigger.OfferFastSpringButtonClicked, SubtitlesPackSellingState.OpenFastSpringUrl)
				.Permit(SubtitlesPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SubtitlesPackSellingState.EnterKey)
				.Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.DiscountOffer)
				.OnEntry(OnOfferShow);

			// Buttons here lead to the FromDiscount copies, so a later close or get-key stays in
			// the discount branch, and closing ends the flow.
			_stateMachine.Configure(SubtitlesPackSellingState.DiscountOffer)
				.Permit(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, SubtitlesPackSellingState.OpenPayPalUrlFromDiscount)
				.Permit(SubtitlesPackStateMachineTrigger.OfferFastSpringButtonClicked, SubtitlesPackSellingState.OpenFastSpringUrlFromDiscount)
				.Permit(SubtitlesPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SubtitlesPackSellingState.EnterKeyFromDiscount)
				.Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
				.OnEntry(OnDiscountOfferShow);

			// Bound to OfferPayPalButtonClicked, so that trigger needs the IOffer first among
			// Fire's arguments; UrlOpened then leads to full-price key entry.
			_stateMachine.Configure(SubtitlesPackSellingState.OpenPayPalUrl)
				.Permit(SubtitlesPackStateMachineTrigger.UrlOpened, SubtitlesPackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

			// Same PayPal event as the full-price state; UrlOpened here leads to the discount key
			// entry.
			_stateMachine.Configure(SubtitlesPackSellingState.OpenPayPalUrlFromDiscount)
				.Permit(SubtitlesPackStateMachineTrigger.UrlOpened, SubtitlesPackSellingState.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

			// The FastSpring counterpart of OpenPayPalUrl, also needing the IOffer as first
			// argument.
			_stateMachine.Configure(SubtitlesPackSellingState.OpenFastSpringUrl)
				.Permit(SubtitlesPackStateMachineTrigger.UrlOpened, SubtitlesPackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

			_stateMachine.Configure(SubtitlesPackSellingState.OpenFastSpringUrlFromDiscount)
				.Permit(SubtitlesPackStateMachineTrigger.UrlOpened, SubtitlesPackSellingState.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

			// Get-key returns to Offer and raises OfferShow again; a close falls to the discount
			// offer.
			_stateMachine.Configure(SubtitlesPackSellingState.EnterKey)
				.Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.DiscountOffer)
				.Permit(SubtitlesPackStateMachineTrigger.EnterKeyTyping, SubtitlesPackSellingState.EnterKeyTyping)
				.Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.Offer)
				.OnEntry(OnEnterKeyShow);

			// Shares OnEnterKeyShow with EnterKey, so the event alone does not show the branch;
			// CurrentState does. A close ends the sale and get-key goes back to DiscountOffer.
			_stateMachine.Configure(SubtitlesPackSellingState.EnterKeyFromDiscount)
				.Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
				.Permit(SubtitlesPackStateMachineTrigger.EnterKeyTyping, SubtitlesPackSellingState.EnterKeyTypingFromDiscount)
				.Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.DiscountOffer)
				.OnEntry(OnEnterKeyShow);

			// Reentry on EnterKeyTyping reruns the entry action for each new key: firing it with
			// "A" and then "AB" raises EnterKeyTyping twice, last with "AB".
			_stateMachine.Configure(SubtitlesPackSellingState.EnterKeyTyping)
				.PermitReentry(SubtitlesPackStateMachineTrigger.EnterKeyTyping)
				.Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.DiscountOffer)
				.Permit(SubtitlesPackStateMachineTrigger.EnterKeyAccept, SubtitlesPackSellingState.EnterKeyAccept)
				.Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.Offer)
				.OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			// Accept leads to the same EnterKeyAccept state as the full-price branch, so the two
			// branches merge there.
			_stateMachine.Configure(SubtitlesPackSellingState.EnterKeyTypingFromDiscount)
				.PermitReentry(SubtitlesPackStateMachineTrigger.EnterKeyTyping)
				.Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
				.Permit(SubtitlesPackStateMachineTrigger.EnterKeyAccept, SubtitlesPackSellingState.EnterKeyAccept)
				.Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.DiscountOffer)
				.OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			// The key comes from Fire's first argument; from here only SuccessDialogShow or a
			// close that completes the sale is permitted.
			_stateMachine.Configure(SubtitlesPackSellingState.EnterKeyAccept)
				.Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
				.Permit(SubtitlesPackStateMachineTrigger.SuccessDialogShow, SubtitlesPackSellingState.SuccessDialog)
				.OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

			// A close goes straight back to Initial and skips Completed, so no Completed event is
			// raised.
			_stateMachine.Configure(SubtitlesPackSellingState.EnterKeyInstalled)
				.Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Initial)
				.OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

			// Both OK and close lead to Completed; OnSuccessDialog fires OK itself.
			_stateMachine.Configure(SubtitlesPackSellingState.SuccessDialog)
				.Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
				.Permit(SubtitlesPackStateMachineTrigger.SuccessDialogOkClicked, SubtitlesPackSellingState.Completed)
				.OnEntry(OnSuccessDialog);

			// Its entry action fires CompletedEventFired through the executor, carrying the
			// machine on to Initial.
			_stateMachine.Configure(SubtitlesPackSellingState.Completed)
				.Permit(SubtitlesPackStateMachineTrigger.CompletedEventFired, SubtitlesPackSellingState.Initial)
				.OnEntry(OnCompleted);
		}

		/// <summary>
		/// Changed only by the constructor and by the machine's transitions.
		/// </summary>
		public SubtitlesPackSellingState CurrentState { get; private set; }

		private void OnCompleted()
		{
			_wrapper.Execute(() =>
				                 {
					                 // Handlers of Completed see CurrentState still at Completed,
					                 // with the trigger history intact.
					                 Completed?.Invoke();
					                 // Routed through the public Fire, so it is recorded before
					                 // Initial clears the history.
					                 Fire(SubtitlesPackStateMachineTrigger.CompletedEventFired);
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
				// Bypasses Fire, so this trigger is not recorded in _triggersStack and a refusal
				// carries no history; no argument is needed since Completed uses a plain entry
				// action.
				_stateMachine.Fire(SubtitlesPackStateMachineTrigger.SuccessDialogOkClicked);
			});
		}

		/// <summary>
		/// All arguments are packed into one object[] value; OnEntryFrom handlers take element 0.
		/// On refusal CurrentState stays put and the exception is rethrown with the history.
		/// </summary>
		public void Fire(SubtitlesPackStateMachineTrigger trigger, params object[] parameters)
		{
			try
			{
				// Recorded first so a refused trigger heads the listed history.
				_triggersStack.Push(trigger);
				// The cast hands the array over as the single object argument of
				// TriggerWithParameters<object>.
				_stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
			}
			catch (InvalidOperationException e)
			{
				// Stateless raises InvalidOperationException when the current state does not
				// permit the trigger; any InvalidOperationException leaving the inner Fire gets
				// the same treatment.
				var errorInformation = new StringBuilder();

				errorInformation.AppendLine(e.Message);
				errorInformation.AppendLine("Triggers stack:");
				// Pops newest first, so OfferShow, CloseClicked and a refused OfferShow in
				// DiscountOffer are listed as OfferShow, CloseClicked, OfferShow, leaving the
				// stack empty.
				while (true)
				{
					SubtitlesPackStateMachineTrigger trig;
					if (!_triggersStack.TryPop(out trig)) break;
					errorInformation.AppendLine(trig.ToString());
				}

				// The caught exception is kept as InnerException.
				throw new InvalidOperationException(errorInformation.ToString(), e);
			}
		}

		/// <summary>
		/// A new wrapper each call is fine since Stateless matches on the wrapped trigger value;
		/// its object parameter carries Fire's packed array.
		/// </summary>
		private StateMachine<SubtitlesPackSellingState, SubtitlesPackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger trigger)
		{
			return new StateMachine<SubtitlesPackSellingState, SubtitlesPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
		}

		private void OnPayPalShoppingCartOpening(object param)
		{
			var parameters = (object[]) param;
			// The object[] from Fire must hold an IOffer at index 0; an empty array throws
			// IndexOutOfRangeException and another type throws InvalidCastException.
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => PayPalShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnUrlFastspringOpening(object param)
		{
			var parameters = (object[]) param;
			// Unpacked the same way as the PayPal handler, before the executor runs the action.
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnOfferShow()
		{
			// Runs on every entry into Offer: from Initial, from key entry and from typing.
			_wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnDiscountOfferShow()
		{
			// Runs whenever DiscountOffer is entered, whether by a close on the full-price screens
			// or by get-key from the discount key screens.
			_wrapper.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterKeyShow()
		{
			_wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterKeyTyping(object param)
		{
			var parameters = (object[]) param;
			// A null key survives this cast and is passed on to KeyChangedEventArgs.
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		private void OnEnterKeyAccept(object param)
		{
			var parameters = (object[]) param;
			// The accepted key is taken from Fire's first argument in the same way.
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		private void OnEnterKeyInstalledShow(object param)
		{
			var parameters = (object[]) param;
			// This key came with EnterKeyInstalledShow, fired while in Initial.
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		public string ExportToDotGraph()
		{
			return _stateMachine.ToDotGraph();
		}
	}
}
