/*
 * Runs the gold pack sales dialog as a Stateless state machine: callers report user actions
 * through Fire, and each state's entry action raises the matching event so views can react. The
 * transition table has a first pass (Offer, EnterKey, EnterKeyTyping) and a FromDiscount copy that
 * starts after the first close. Closing again on that copy goes to Completed instead of back to
 * the discount offer. Entry actions that need data read it from the first element of the array
 * passed to Fire, and every event is raised through the IExecutor given to the constructor.
 * Completed raises its event and then fires CompletedEventFired to return to Initial, whose entry
 * clears the trigger history used in error reports.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.Gold
{
	public class GoldPackStateMachine : IGoldPackStateMachine, IDotGraphExportable
	{
		/// <summary>
		/// Every event in this class is raised inside a delegate handed to this executor, including
		/// the automatic SuccessDialogOkClicked and CompletedEventFired firings; the IExecutor
		/// implementation decides the thread and timing that gives.
		/// </summary>
		private readonly IExecutor _wrapper;
		/// <summary>
		/// Uses external state storage: Stateless reads and writes CurrentState through the lambdas
		/// given in the constructor, so the property and the machine never disagree.
		/// </summary>
		private readonly StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger> _stateMachine;

		/// <summary>
		/// Raised from state entry actions; events with key or offer args take that value from the
		/// first parameter of the Fire call that caused the transition.
		/// </summary>
		public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
		public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
		public event EventHandler OfferShow;
		public event EventHandler DiscountOfferShow;
		public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
		public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
		public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
		public event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;
		public event EventHandler EnterKeyShow;
		public event EventHandler SuccessDialog;
		public event Action Completed;

		/// <summary>
		/// Every trigger passed to Fire is kept here until the machine is back in Initial or a
		/// refused transition drains it into the error message.
		/// </summary>
		private readonly ConcurrentStack<GoldPackStateMachineTrigger> _triggersStack = new ConcurrentStack<GoldPackStateMachineTrigger>();
		
		/// <summary>
		/// Starting in a state other than Initial is allowed, but that state's entry action does
		/// not run at construction, and the history is first cleared only when Initial is entered
		/// by a transition.
		/// </summary>
		public GoldPackStateMachine(IExecutor wrapper, GoldPackSellingState initial = GoldPackSellingState.Initial)
		{
			_wrapper = wrapper;

			CurrentState = initial;
			_stateMachine = new StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>(() => CurrentState, (s) => CurrentState = s);

			// Initial clears the trigger history on each entry, so an error report lists only the
			// triggers fired since the flow last came back here.
			_stateMachine.Configure(GoldPackSellingState.Initial)
				.Permit(GoldPackStateMachineTrigger.OfferShow, GoldPackSellingState.Offer)
				.Permit(GoldPackStateMachineTrigger.EnterKeyInstalledShow, GoldPackSellingState.EnterKeyInstalled)
				.OnEntry(_triggersStack.Clear);

			// Closing the first offer does not end the flow but leads to DiscountOffer, where the
			// FromDiscount copies of the states begin.
			_stateMachine.Configure(GoldPackSellingState.Offer)
				.Permit(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, GoldPackSellingState.OpenPayPalUrl)
				.Permit(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked, GoldPackSellingState.OpenFastSpringUrl)
				.Permit(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, GoldPackSellingState.EnterKey)
				.Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
				.OnEntry(OnOfferShow);
			
			// Trace: Initial -OfferShow-> Offer -CloseClicked-> DiscountOffer -CloseClicked->
			// Completed, then CompletedEventFired -> Initial, raising OfferShow, DiscountOfferShow
			// and Completed in that order.
			_stateMachine.Configure(GoldPackSellingState.DiscountOffer)
				.Permit(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, GoldPackSellingState.OpenPayPalUrlFromDiscount)
				.Permit(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked, GoldPackSellingState.OpenFastSpringUrlFromDiscount)
				.Permit(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, GoldPackSellingState.EnterKeyFromDiscount)
				.Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
				.OnEntry(OnDiscountOfferShow);

			// OpenedReferalUrl leads to the first-pass EnterKeyTyping even when the user came from
			// EnterKeyTypingFromDiscount, and because that entry is not by the EnterKeyTyping
			// trigger, no EnterKeyTyping event is raised on the way back.
			_stateMachine.Configure(GoldPackSellingState.OpenReferalUrl)
				.Permit(GoldPackStateMachineTrigger.OpenedReferalUrl, GoldPackSellingState.EnterKeyTyping)
				.OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyGetFreeKey), OnReferalUrlOpening);
			
			// Fire(OfferPayPalButtonClicked, offer) must pass an IOffer as the first parameter;
			// after the caller reports UrlOpened the user lands in EnterKey.
			_stateMachine.Configure(GoldPackSellingState.OpenPayPalUrl)
				.Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);
			
			// Same entry action as OpenPayPalUrl; this separate state only records that the
			// discount was already shown, so UrlOpened leads to EnterKeyFromDiscount.
			_stateMachine.Configure(GoldPackSellingState.OpenPayPalUrlFromDiscount)
				.Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening);

			_stateMachine.Configure(GoldPackSellingState.OpenFastSpringUrl)
				.Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);
			
			_stateMachine.Configure(GoldPackSellingState.OpenFastSpringUrlFromDiscount)
				.Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

			// Closing key entry in the first pass still leads to the discount offer;
			// EnterKeyGetKey goes back to the full Offer.
			_stateMachine.Configure(GoldPackSellingState.EnterKey)
				.Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
				.Permit(GoldPackStateMachineTrigger.EnterKeyTyping, GoldPackSellingState.EnterKeyTyping)
				.Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.Offer)
				.OnEntry(OnEnterKeyShow);
			
			_stateMachine.Configure(GoldPackSellingState.EnterKeyFromDiscount)
				.Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
				.Permit(GoldPackStateMachineTrigger.EnterKeyTyping, GoldPackSellingState.EnterKeyTypingFromDiscount)
				.Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.DiscountOffer)
				.OnEntry(OnEnterKeyShow);

			// PermitReentry makes each EnterKeyTyping fire leave and re-enter this state, so
			// OnEnterKeyTyping runs once per fire with the new string; firing with "A" then "AB"
			// raises two EnterKeyTyping events.
			_stateMachine.Configure(GoldPackSellingState.EnterKeyTyping)
				.PermitReentry(GoldPackStateMachineTrigger.EnterKeyTyping)
				.Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
				.Permit(GoldPackStateMachineTrigger.EnterKeyAccept, GoldPackSellingState.EnterKeyAccept)
				.Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.Offer)
				.Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
				.OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			// Both typing states lead to the same EnterKeyAccept state, whose CloseClicked ends at
			// Completed whichever pass the user was in.
			_stateMachine.Configure(GoldPackSellingState.EnterKeyTypingFromDiscount)
				.PermitReentry(GoldPackStateMachineTrigger.EnterKeyTyping)
				.Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
				.Permit(GoldPackStateMachineTrigger.EnterKeyAccept, GoldPackSellingState.EnterKeyAccept)
				.Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.DiscountOffer)
				.Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
				.OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			_stateMachine.Configure(GoldPackSellingState.EnterKeyAccept)
				.Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
				.Permit(GoldPackStateMachineTrigger.SuccessDialogShow, GoldPackSellingState.SuccessDialog)
				.OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

			// CloseClicked here returns straight to Initial without passing Completed, so the
			// Completed event is not raised on this branch.
			_stateMachine.Configure(GoldPackSellingState.EnterKeyInstalled)
				.Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Initial)
				.OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

			// As in the infinite pack, OK is fired once the dialog's handlers return; both end the flow.
			_stateMachine.Configure(GoldPackSellingState.SuccessDialog)
				.Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
				.Permit(GoldPackStateMachineTrigger.SuccessDialogOkClicked, GoldPackSellingState.Completed)
				.OnEntry(OnSuccessDialog);
			
			_stateMachine.Configure(GoldPackSellingState.Completed)
				.Permit(GoldPackStateMachineTrigger.CompletedEventFired, GoldPackSellingState.Initial)
				.OnEntry(OnCompleted);
		}

		private void OnCompleted()
		{
			// Completed handlers run before CompletedEventFired moves the machine to Initial; that
			// follow-up goes through this class's Fire, so it is recorded and a refusal would be
			// rewrapped.
			_wrapper.Execute(() =>
				                 {
					                 Completed?.Invoke();
					                 Fire(GoldPackStateMachineTrigger.CompletedEventFired);
				                 });
		}

		private void OnSuccessDialog()
		{
			// SuccessDialogOkClicked is fired straight on the Stateless machine, not through Fire,
			// so it is not pushed onto _triggersStack and a refusal is not rewrapped with the
			// history.
			_wrapper.Execute(() => { SuccessDialog?.Invoke(this, EventArgs.Empty); _stateMachine.Fire(GoldPackStateMachineTrigger.SuccessDialogOkClicked); });
		}

		public GoldPackSellingState CurrentState { get; private set; }

		/// <summary>
		/// The trigger is pushed before firing so a refused trigger heads its own error report. The
		/// (object) cast hands the whole parameters array over as the single
		/// TriggerWithParameters&lt;object&gt; argument that entry actions cast back to object[].
		/// Those actions read index 0, so their triggers need at least one parameter, or an
		/// IndexOutOfRangeException escapes, which this catch does not handle.
		/// </summary>
		public void Fire(GoldPackStateMachineTrigger trigger, params object[] parameters)
		{
			try
			{
				_triggersStack.Push(trigger);
				_stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
			}
			catch (InvalidOperationException e)
			{
				// Drains the stack newest first: after OfferShow, CloseClicked, then a refused
				// OfferShow in DiscountOffer, the lines read OfferShow, CloseClicked, OfferShow.
				// The stack is empty afterwards, and Stateless's exception is kept as
				// InnerException.
				var errorInformation = new StringBuilder();

				errorInformation.AppendLine(e.Message);
				errorInformation.AppendLine("Triggers stack:");
				while (true)
				{
					GoldPackStateMachineTrigger trig;
					if (!_triggersStack.TryPop(out trig)) break;
					errorInformation.AppendLine(trig.ToString());
				}
				
				throw new InvalidOperationException(errorInformation.ToString(), e);
			}
		}

		/// <summary>
		/// A fresh wrapper per call is enough, because Stateless matches OnEntryFrom handlers by
		/// the trigger value it carries.
		/// </summary>
		private StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(GoldPackStateMachineTrigger trigger)
		{
			return new StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
		}

		private void OnPayPalShoppingCartOpening(object param)
		{
			// A first parameter of another type throws InvalidCastException here, inside the
			// transition.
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
		
		/// <summary>
		/// Runs only when Initial is left by EnterKeyInstalledShow, which must carry the key string
		/// as its first parameter.
		/// </summary>
		private void OnEnterKeyInstalledShow(object param)
		{
			var parameters = (object[]) param;
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
		}
		
		private void OnReferalUrlOpening(object param)
		{
			var parameters = (object[]) param;
			var key = (string) parameters[0];

			_wrapper.Execute(() => ReferalUrlOpening?.Invoke(this, new KeyChangedEventArgs(key)));
		}
		
		/// <summary>
		/// Returns Stateless's DOT graph text for the states and transitions configured in the
		/// constructor.
		/// </summary>
		public string ExportToDotGraph()
		{
			return _stateMachine.ToDotGraph();
		}
	}
}
