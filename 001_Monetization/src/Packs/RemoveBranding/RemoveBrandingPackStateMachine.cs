/*
 * Runs the remove-branding sales dialog on a Stateless machine whose state is stored in
 * CurrentState. UI code pushes actions in through Fire, passing the chosen offer or the typed key
 * as the first extra argument; entry actions unpack it and raise the matching public event through
 * the IExecutor. The path leads from the offer to a payment page, then key entry, typing,
 * acceptance and a success dialog. Closing the full offer, key entry or typing drops into the
 * discount branch, where a close ends the sale. Completed fires its own trigger back to Initial,
 * which clears the trigger history used in error messages.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.RemoveBranding
{
	/// <summary>
	/// Sales flow for the remove-branding pack. Payment buttons open external pages and then fall
	/// back to key entry. Closing the full offer leads to a discount offer before the flow completes.
	/// </summary>
	public class RemoveBrandingPackStateMachine : IRemoveBrandingPackStateMachine, IDotGraphExportable
	{
		/// <summary>
		/// Every public event is raised inside an action handed to Execute on this executor, never
		/// directly from a transition.
		/// </summary>
		private readonly IExecutor _wrapper;
		private readonly StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger> _stateMachine;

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
		private readonly ConcurrentStack<RemoveBrandingPackStateMachineTrigger> _triggersStack = new ConcurrentStack<RemoveBrandingPackStateMachineTrigger>();

		public RemoveBrandingPackStateMachine(IExecutor wrapper, RemoveBrandingPackSellingState initial = RemoveBrandingPackSellingState.Initial)
		{
			_wrapper = wrapper;

			CurrentState = initial;
			// The machine keeps no state of its own: it reads and writes CurrentState through
			// these delegates, which is why CurrentState is set first. The starting state's entry
			// action does not run here, so a machine built in Offer raises no OfferShow.
			_stateMachine = new StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger>(() => CurrentState, (s) => CurrentState = s);

			// Entering Initial empties the trigger history, whether the machine arrives from
			// Completed or from the installed-key screen. EnterKeyInstalledShow must carry the
			// installed key as its first argument.
			_stateMachine.Configure(RemoveBrandingPackSellingState.Initial)
				.Permit(RemoveBrandingPackStateMachineTrigger.OfferShow, RemoveBrandingPackSellingState.Offer)
				.Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow, RemoveBrandingPackSellingState.EnterKeyInstalled)
				.OnEntry(_triggersStack.Clear);

			// Closing the full-price offer does not end the flow; it moves to DiscountOffer, which
			// raises DiscountOfferShow.
			_stateMachine.Configure(RemoveBrandingPackSellingState.Offer)
				.Permit(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, RemoveBrandingPackSellingState.OpenPayPalUrl)
				.Permit(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked, RemoveBrandingPackSellingState.OpenFastSpringUrl)
				.Permit(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, RemoveBrandingPackSellingState.EnterKey)
				.Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
				.OnEntry(OnOfferShow);

			// Buttons here lead to the FromDiscount copies, so a later close or get-key stays in
			// the discount branch, and closing ends the flow.
			_stateMachine.Configure(RemoveBrandingPackSellingState.DiscountOffer)
				.Permit(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, RemoveBrandingPackSellingState.OpenPayPalUrlFromDiscount)
				.Permit(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked, RemoveBrandingPackSellingState.OpenFastSpringUrlFromDiscount)
				.Permit(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
				.Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
				.OnEntry(OnDiscountOfferShow);

			// The entry action is bound to OfferPayPalButtonClicked, so Fire must pass the IOffer
			// as the first argument. After UrlOpened the user lands on key entry in the full-price
			// branch.
			_stateMachine.Configure(RemoveBrandingPackSellingState.OpenPayPalUrl)
				.Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

			// Raises the same PayPal event as OpenPayPalUrl; only the state reached after
			// UrlOpened differs.
			_stateMachine.Configure(RemoveBrandingPackSellingState.OpenPayPalUrlFromDiscount)
				.Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

			// Needs the IOffer as first argument, like the PayPal state, but raises
			// UrlFastspringOpening instead.
			_stateMachine.Configure(RemoveBrandingPackSellingState.OpenFastSpringUrl)
				.Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

			_stateMachine.Configure(RemoveBrandingPackSellingState.OpenFastSpringUrlFromDiscount)
				.Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

			// Reached from the already-have-key button or after a payment page. EnterKeyGetKey
			// goes back to Offer, so OfferShow is raised again, while CloseClicked falls to the
			// discount offer.
			_stateMachine.Configure(RemoveBrandingPackSellingState.EnterKey)
				.Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
				.Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, RemoveBrandingPackSellingState.EnterKeyTyping)
				.Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.Offer)
				.OnEntry(OnEnterKeyShow);

			// Both key-entry states raise the same EnterKeyShow with empty args; a handler that
			// needs the branch can read CurrentState. Here a close completes the sale and get-key
			// returns to the discount offer.
			_stateMachine.Configure(RemoveBrandingPackSellingState.EnterKeyFromDiscount)
				.Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
				.Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, RemoveBrandingPackSellingState.EnterKeyTypingFromDiscount)
				.Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.DiscountOffer)
				.OnEntry(OnEnterKeyShow);

			// PermitReentry lets each change of the key re-enter this state and rerun the entry
			// action with the new text: Fire(EnterKeyTyping, "A") then Fire(EnterKeyTyping, "AB")
			// raises EnterKeyTyping twice, the second time with "AB".
			_stateMachine.Configure(RemoveBrandingPackSellingState.EnterKeyTyping)
				.PermitReentry(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping)
				.Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
				.Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, RemoveBrandingPackSellingState.EnterKeyAccept)
				.Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.Offer)
				.OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			// Accepting from the discount branch joins the full-price branch at the single
			// EnterKeyAccept state.
			_stateMachine.Configure(RemoveBrandingPackSellingState.EnterKeyTypingFromDiscount)
				.PermitReentry(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping)
				.Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
				.Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, RemoveBrandingPackSellingState.EnterKeyAccept)
				.Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.DiscountOffer)
				.OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			// The accepted key comes from Fire's first argument. Nothing here leads back to key
			// entry; a caller fires SuccessDialogShow to go on or CloseClicked to finish.
			_stateMachine.Configure(RemoveBrandingPackSellingState.EnterKeyAccept)
				.Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
				.Permit(RemoveBrandingPackStateMachineTrigger.SuccessDialogShow, RemoveBrandingPackSellingState.SuccessDialog)
				.OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

			// Closing returns straight to Initial without passing Completed, so the Completed
			// event is not raised on this path.
			_stateMachine.Configure(RemoveBrandingPackSellingState.EnterKeyInstalled)
				.Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Initial)
				.OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

			// OK and close both complete the sale; OnSuccessDialog fires the OK trigger itself.
			_stateMachine.Configure(RemoveBrandingPackSellingState.SuccessDialog)
				.Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
				.Permit(RemoveBrandingPackStateMachineTrigger.SuccessDialogOkClicked, RemoveBrandingPackSellingState.Completed)
				.OnEntry(OnSuccessDialog);

			// Completed is a passing state: its entry action, through the executor, fires
			// CompletedEventFired to return to Initial.
			_stateMachine.Configure(RemoveBrandingPackSellingState.Completed)
				.Permit(RemoveBrandingPackStateMachineTrigger.CompletedEventFired, RemoveBrandingPackSellingState.Initial)
				.OnEntry(OnCompleted);
		}

		/// <summary>
		/// Backing store for the Stateless machine; it changes only through transitions or the
		/// constructor.
		/// </summary>
		public RemoveBrandingPackSellingState CurrentState { get; private set; }

		private void OnCompleted()
		{
			_wrapper.Execute(() =>
				                 {
					                 // Subscribers run before the return to Initial, so during the
					                 // Completed event CurrentState is still Completed and the
					                 // trigger history is not yet cleared.
					                 Completed?.Invoke();
					                 // Goes through the public Fire, so the trigger is recorded
					                 // before Initial's entry action clears the history.
					                 Fire(RemoveBrandingPackStateMachineTrigger.CompletedEventFired);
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
				// Fired on the inner machine, not through Fire: this trigger is not pushed onto
				// _triggersStack and a refusal is not rewrapped with the history. It carries no
				// argument, which Completed's plain entry action does not need.
				_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.SuccessDialogOkClicked);
			});
		}

		/// <summary>
		/// Whatever arguments are given travel as one object[] value, and entry actions bound with
		/// OnEntryFrom read its element 0. A refused trigger leaves CurrentState unchanged and
		/// rethrows with the trigger history appended.
		/// </summary>
		public void Fire(RemoveBrandingPackStateMachineTrigger trigger, params object[] parameters)
		{
			try
			{
				// Pushed before firing so that a refused trigger is the first one listed in the
				// error text.
				_triggersStack.Push(trigger);
				// The cast passes the whole array as the one object argument that
				// TriggerWithParameters<object> declares.
				_stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
			}
			catch (InvalidOperationException e)
			{
				// Stateless throws InvalidOperationException for a trigger the current state does
				// not permit; any other InvalidOperationException escaping the inner Fire is
				// wrapped the same way.
				var errorInformation = new StringBuilder();

				errorInformation.AppendLine(e.Message);
				errorInformation.AppendLine("Triggers stack:");
				// Drains the stack newest first: after OfferShow, CloseClicked, then a refused
				// OfferShow in DiscountOffer, the lines read OfferShow, CloseClicked, OfferShow.
				// The history is empty afterwards.
				while (true)
				{
					RemoveBrandingPackStateMachineTrigger trig;
					if (!_triggersStack.TryPop(out trig)) break;
					errorInformation.AppendLine(trig.ToString());
				}

				// The original exception stays available as InnerException.
				throw new InvalidOperationException(errorInformation.ToString(), e);
			}
		}

		/// <summary>
		/// A fresh wrapper per call works because Stateless matches it by the underlying trigger
		/// value; the single object parameter lets every trigger carry the packed argument array.
		/// </summary>
		private StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger trigger)
		{
			return new StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
		}

		private void OnPayPalShoppingCartOpening(object param)
		{
			// param is the object[] built by Fire. An empty array makes parameters[0] throw
			// IndexOutOfRangeException, and a first element that is not an IOffer throws
			// InvalidCastException.
			var parameters = (object[]) param;
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => PayPalShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnUrlFastspringOpening(object param)
		{
			var parameters = (object[]) param;
			// Same unpacking as the PayPal handler; the offer is read before the action goes to
			// the executor.
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnOfferShow()
		{
			// Plain OnEntry, so it runs for every way into Offer: from Initial, from key entry and
			// from typing.
			_wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnDiscountOfferShow()
		{
			// Raised on every entry into DiscountOffer: closing the offer, key entry or typing,
			// and get-key from either discount key screen.
			_wrapper.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterKeyShow()
		{
			_wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterKeyTyping(object param)
		{
			var parameters = (object[]) param;
			// A null key passes this cast and is handed on to KeyChangedEventArgs.
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		private void OnEnterKeyAccept(object param)
		{
			var parameters = (object[]) param;
			// The accepted key is read the same way, from the first argument given to Fire.
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		private void OnEnterKeyInstalledShow(object param)
		{
			var parameters = (object[]) param;
			// Here the key arrived with EnterKeyInstalledShow, fired while the machine was in
			// Initial.
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		public string ExportToDotGraph()
		{
			return _stateMachine.ToDotGraph();
		}
	}
}
