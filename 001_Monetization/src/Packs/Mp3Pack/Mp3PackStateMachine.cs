/*
 * The host drives the mp3 pack dialog by calling Fire with a trigger, and the Stateless machine
 * keeps its state in CurrentState. Each state's entry action raises the matching event inside the
 * executor, reading any offer or key from the first Fire parameter. SuccessDialog and Completed
 * fire their next trigger themselves, so the machine leaves them on its own and returns to
 * Initial, where the trigger history is cleared. A refused trigger surfaces from Fire as an
 * InvalidOperationException that lists the history.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.Mp3Pack
{
	/// <summary>
	/// Sales flow for the mp3 pack, the gold pack's flow: payment buttons open external pages and
	/// then fall back to key entry, a free key can be asked for through the referral page, and
	/// closing the full offer leads to a discount offer before the flow completes.
	/// </summary>
	public class Mp3PackStateMachine : IMp3PackStateMachine, IDotGraphExportable
	{
		/// <summary>
		/// Every event is raised inside an Execute call on this executor rather than being invoked
		/// directly from the transition.
		/// </summary>
		private readonly IExecutor _wrapper;
		/// <summary>
		/// The machine reads and writes CurrentState, so an instance built with a non-Initial state
		/// starts there without running that state's entry action.
		/// </summary>
		private readonly StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger> _stateMachine;

		/// <summary>
		/// Raised on entry to either PayPal state with the IOffer passed to
		/// OfferPayPalButtonClicked; the arguments do not say which offer branch it came from.
		/// </summary>
		public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
		public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
		public event EventHandler OfferShow;
		public event EventHandler DiscountOfferShow;
		public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
		public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
		public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
		/// <summary>
		/// Carries the string passed as the first parameter of EnterKeyGetFreeKey.
		/// </summary>
		public event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;
		public event EventHandler EnterKeyShow;
		public event EventHandler SuccessDialog;
		/// <summary>
		/// Raised while CurrentState is still Completed, before the machine moves back to Initial.
		/// </summary>
		public event Action Completed;

		/// <summary>
		/// Every trigger passed to Fire is kept here until the machine is back in Initial or a
		/// refused transition drains it into the error message.
		/// </summary>
		private readonly ConcurrentStack<Mp3PackStateMachineTrigger> _triggersStack = new ConcurrentStack<Mp3PackStateMachineTrigger>();

		/// <summary>
		/// PayClicked leads nowhere: the card button opens the FastSpring page like the PayPal one.
		/// </summary>
		public Mp3PackStateMachine(IExecutor wrapper, Mp3PackSellingState initial = Mp3PackSellingState.Initial)
		{
			_wrapper = wrapper;

			CurrentState = initial;
			_stateMachine = new StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>(() => CurrentState, (s) => CurrentState = s);

			// Initial is the only state whose entry clears the trigger history.
			// EnterKeyInstalledShow is a separate path that never passes through the offer.
			_stateMachine.Configure(Mp3PackSellingState.Initial)
				.Permit(Mp3PackStateMachineTrigger.OfferShow, Mp3PackSellingState.Offer)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyInstalledShow, Mp3PackSellingState.EnterKeyInstalled)
				.OnEntry(_triggersStack.Clear);

			// Closing the full-price offer does not end the flow; it moves to the discount offer.
			_stateMachine.Configure(Mp3PackSellingState.Offer)
				.Permit(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalUrl)
				.Permit(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked, Mp3PackSellingState.OpenFastSpringUrl)
				.Permit(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked, Mp3PackSellingState.EnterKey)
				.Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
				.OnEntry(OnOfferShow);

			// Buttons here lead to the FromDiscount copies, so a later close or get-key stays in
			// the discount branch, and closing ends the flow.
			_stateMachine.Configure(Mp3PackSellingState.DiscountOffer)
				.Permit(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalUrlFromDiscount)
				.Permit(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked, Mp3PackSellingState.OpenFastSpringUrlFromDiscount)
				.Permit(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked, Mp3PackSellingState.EnterKeyFromDiscount)
				.Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
				.OnEntry(OnDiscountOfferShow);

			// OpenedReferalUrl lands in the full-price EnterKeyTyping from either branch, and
			// arriving that way raises no EnterKeyTyping event.
			_stateMachine.Configure(Mp3PackSellingState.OpenReferalUrl)
				.Permit(Mp3PackStateMachineTrigger.OpenedReferalUrl, Mp3PackSellingState.EnterKeyTyping)
				.OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey), OnReferalUrlOpening);

			// There is no in-app checkout path here: UrlOpened is the only way out of each
			// open-URL state, so any other trigger fired there makes Fire throw.
			_stateMachine.Configure(Mp3PackSellingState.OpenPayPalUrl)
				.Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

			// This copy shares its handler with OpenPayPalUrl; only the state reached after
			// UrlOpened differs.
			_stateMachine.Configure(Mp3PackSellingState.OpenPayPalUrlFromDiscount)
				.Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

			_stateMachine.Configure(Mp3PackSellingState.OpenFastSpringUrl)
				.Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

			_stateMachine.Configure(Mp3PackSellingState.OpenFastSpringUrlFromDiscount)
				.Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

			// Asking for a key returns to the full-price offer, and closing moves on to the
			// discount offer.
			_stateMachine.Configure(Mp3PackSellingState.EnterKey)
				.Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyTyping, Mp3PackSellingState.EnterKeyTyping)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.Offer)
				.OnEntry(OnEnterKeyShow);

			// In the discount branch, closing ends the flow and asking for a key returns to the
			// discount offer.
			_stateMachine.Configure(Mp3PackSellingState.EnterKeyFromDiscount)
				.Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyTyping, Mp3PackSellingState.EnterKeyTypingFromDiscount)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.DiscountOffer)
				.OnEntry(OnEnterKeyShow);

			// PermitReentry exits and re-enters on each keystroke, so OnEntryFrom runs again with
			// the new text: firing EnterKeyTyping with "AB" while "A" is shown raises
			// EnterKeyTyping with Key "AB". There is no exit action, so closing raises no close
			// event.
			_stateMachine.Configure(Mp3PackSellingState.EnterKeyTyping)
				.PermitReentry(Mp3PackStateMachineTrigger.EnterKeyTyping)
				.Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyAccept, Mp3PackSellingState.EnterKeyAccept)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.Offer)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
				.OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			// Accepting here leads to the same EnterKeyAccept state as the full-price branch,
			// whose close always completes.
			_stateMachine.Configure(Mp3PackSellingState.EnterKeyTypingFromDiscount)
				.PermitReentry(Mp3PackStateMachineTrigger.EnterKeyTyping)
				.Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyAccept, Mp3PackSellingState.EnterKeyAccept)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.DiscountOffer)
				.Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
				.OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			// After a key is accepted, both SuccessDialogShow and CloseClicked end in Completed;
			// there is no way back to key entry.
			_stateMachine.Configure(Mp3PackSellingState.EnterKeyAccept)
				.Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
				.Permit(Mp3PackStateMachineTrigger.SuccessDialogShow, Mp3PackSellingState.SuccessDialog)
				.OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

			// Closing returns straight to Initial, so Completed is not raised on this path.
			_stateMachine.Configure(Mp3PackSellingState.EnterKeyInstalled)
				.Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Initial)
				.OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

			_stateMachine.Configure(Mp3PackSellingState.SuccessDialog)
				.Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
				.Permit(Mp3PackStateMachineTrigger.SuccessDialogOkClicked, Mp3PackSellingState.Completed)
				.OnEntry(OnSuccessDialog);

			// Completed's only exit is CompletedEventFired, which OnCompleted fires itself.
			_stateMachine.Configure(Mp3PackSellingState.Completed)
				.Permit(Mp3PackStateMachineTrigger.CompletedEventFired, Mp3PackSellingState.Initial)
				.OnEntry(OnCompleted);
		}

		public Mp3PackSellingState CurrentState { get; private set; }

		/// <summary>
		/// Both steps run inside one Execute call, so the Completed handlers finish before Fire
		/// moves the machine to Initial and clears the history.
		/// </summary>
		private void OnCompleted()
		{
			_wrapper.Execute(() =>
				                 {
					                 Completed?.Invoke();
					                 Fire(Mp3PackStateMachineTrigger.CompletedEventFired);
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
				// This goes straight to the state machine, not through Fire, so
				// SuccessDialogOkClicked is not pushed onto the trigger history.
				_stateMachine.Fire(Mp3PackStateMachineTrigger.SuccessDialogOkClicked);
			});
		}

		/// <summary>
		/// The whole parameters array becomes one object argument, and the handlers cast it back
		/// and read element 0. Triggers whose handlers read a key or offer need at least one
		/// parameter of that type; other triggers ignore the array, which is empty when none are
		/// given.
		/// </summary>
		public void Fire(Mp3PackStateMachineTrigger trigger, params object[] parameters)
		{
			try
			{
				// Pushing before firing puts a refused trigger at the top of the list in the error
				// message.
				_triggersStack.Push(trigger);
				// The cast makes the array itself the single argument that the wrapped trigger
				// expects.
				_stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
			}
			catch (InvalidOperationException e)
			{
				var errorInformation = new StringBuilder();

				errorInformation.AppendLine(e.Message);
				errorInformation.AppendLine("Triggers stack:");
				// Draining pops newest first and leaves the stack empty. For example, OfferShow,
				// CloseClicked, then a refused UrlOpened in DiscountOffer lists UrlOpened,
				// CloseClicked, OfferShow.
				while (true)
				{
					Mp3PackStateMachineTrigger trig;
					if (!_triggersStack.TryPop(out trig)) break;
					errorInformation.AppendLine(trig.ToString());
				}

				// The original exception is kept as the inner exception.
				throw new InvalidOperationException(errorInformation.ToString(), e);
			}
		}

		/// <summary>
		/// A new wrapper is built on each call; Fire and the OnEntryFrom registrations all use this
		/// one-object form.
		/// </summary>
		private StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(Mp3PackStateMachineTrigger trigger)
		{
			return new StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
		}

		/// <summary>
		/// Serves both PayPal states, reading the offer from element 0 of the Fire parameters.
		/// </summary>
		private void OnPayPalShoppingCartOpening(object param)
		{
			var parameters = (object[]) param;
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => PayPalShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnUrlFastspringOpening(object param)
		{
			var parameters = (object[]) param;
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnOfferShow()
		{
			_wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnDiscountOfferShow()
		{
			_wrapper.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterKeyShow()
		{
			_wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
		}

		/// <summary>
		/// Runs on the first entry to either typing state and again on every re-entry.
		/// </summary>
		private void OnEnterKeyTyping(object param)
		{
			var parameters = (object[]) param;
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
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

		/// <summary>
		/// After these handlers return, the host fires OpenedReferalUrl to reach EnterKeyTyping.
		/// </summary>
		private void OnReferalUrlOpening(object param)
		{
			var parameters = (object[]) param;
			var key = (string) parameters[0];

			_wrapper.Execute(() => ReferalUrlOpening?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		/// <summary>
		/// Returns the configured states and transitions as DOT graph text built by Stateless.
		/// </summary>
		public string ExportToDotGraph()
		{
			return _stateMachine.ToDotGraph();
		}
	}
}
