/*
 * Runs the infinite pack sales dialog as a Stateless state machine that combines a Stripe card
 * cart, a PayPal cart and a PayPal tab with the key-entry flow. Callers report UI actions and
 * payment results through Fire. Entry actions raise the matching events through the IExecutor,
 * reading offers, payment info or keys from the first element of the array passed to Fire. Closing
 * the barrier, offer or key entry goes straight to Completed, whose entry raises Completed and
 * fires CompletedEventFired back to Initial. Every trigger fired since the last return to Initial
 * is kept on a stack and listed in the exception when Stateless refuses one.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.InfinitePackWithStripe
{
	public class InfinitePackStateMachineWithStripe : IInfinitePackStateMachineWithStripe, IDotGraphExportable
	{
		/// <summary>
		/// Every event is raised inside a delegate handed to this executor, including the automatic
		/// SuccessDialogOkClicked and CompletedEventFired firings.
		/// </summary>
		private readonly IExecutor _wrapper;
		/// <summary>
		/// Storage that Stateless reads and writes through the constructor's lambdas; after
		/// construction only transitions move it.
		/// </summary>
		public InfinitePackSellingStateWithStripe CurrentState { get; private set; }

		/// <summary>
		/// All states and transitions come from the constructor's table; a trigger that the current
		/// state neither permits nor ignores makes Stateless throw InvalidOperationException, which
		/// Fire rewraps.
		/// </summary>
		private readonly StateMachine<InfinitePackSellingStateWithStripe, InfinitePackStateMachineTriggerWithStripe> _stateMachine;

		/// <summary>
		/// Raised from entry actions; events with args take their offer, payment info or key from
		/// the first parameter of the Fire call that caused the transition.
		/// </summary>
		public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
		public event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
		public event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
		public event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
		public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
		public event EventHandler OfferShow;
		public event EventHandler BarrierShow;
		public event EventHandler CloseStripeShoppingCart;
		public event EventHandler EnterKeyShow;
		public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
		public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
		public event EventHandler SuccessDialog;
		public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
		public event Action Completed;

		/// <summary>
		/// Every trigger passed to Fire is pushed here and kept until the machine is back in
		/// Initial. The history is only read, and emptied, when Stateless refuses a transition.
		/// </summary>
		private readonly ConcurrentStack<InfinitePackStateMachineTriggerWithStripe> _triggersStack = new ConcurrentStack<InfinitePackStateMachineTriggerWithStripe>();
		
		/// <summary>
		/// Trace of a declined card: Offer -OfferStripeButtonClicked(offer)-&gt; StripeShoppingCart
		/// -PayClicked(info)-&gt; PaymentProcessing -CardPreCheckFail-&gt; StripeShoppingCart
		/// -CloseClicked-&gt; EnterKey -CloseClicked-&gt; Completed -&gt; Initial. The return to
		/// the cart after the failure raises no cart event, because both of the cart's OnEntryFrom
		/// handlers are keyed to other triggers.
		/// </summary>
		public InfinitePackStateMachineWithStripe(IExecutor wrapper, InfinitePackSellingStateWithStripe initial = InfinitePackSellingStateWithStripe.Initial)
		{
			_wrapper = wrapper;

			CurrentState = initial;
			_stateMachine = new StateMachine<InfinitePackSellingStateWithStripe, InfinitePackStateMachineTriggerWithStripe>(
				() => CurrentState, s => CurrentState = s);

			// Initial clears the trigger history on entry, so error reports cover only the current
			// pass; this action does not run for the state given to the constructor.
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.Initial)
				.Permit(InfinitePackStateMachineTriggerWithStripe.BarrierShow, InfinitePackSellingStateWithStripe.Barrier)
				.Permit(InfinitePackStateMachineTriggerWithStripe.OfferShow, InfinitePackSellingStateWithStripe.Offer)
				.Permit(InfinitePackStateMachineTriggerWithStripe.EnterKeyInstalledShow, InfinitePackSellingStateWithStripe.EnterKeyInstalled)
				.OnEntry(_triggersStack.Clear);

			// The barrier can be dismissed to Completed or followed by the offer; BarrierShow is
			// raised on each entry.
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.Barrier)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CloseClicked, InfinitePackSellingStateWithStripe.Completed)
				.Permit(InfinitePackStateMachineTriggerWithStripe.OfferShow, InfinitePackSellingStateWithStripe.Offer)
				.OnEntry(OnBarrierShow);

			// Closing the offer ends the flow at Completed; this table has no second, discounted
			// offer.
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.Offer)
				.Permit(InfinitePackStateMachineTriggerWithStripe.OfferPayPalButtonClicked, InfinitePackSellingStateWithStripe.OpenPayPalShoppingCart)
				.Permit(InfinitePackStateMachineTriggerWithStripe.OfferStripeButtonClicked, InfinitePackSellingStateWithStripe.StripeShoppingCart)
				.Permit(InfinitePackStateMachineTriggerWithStripe.OfferAlreadyHaveKeyClicked, InfinitePackSellingStateWithStripe.EnterKey)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CloseClicked, InfinitePackSellingStateWithStripe.Completed)
				.OnEntry(OnOfferShow);

			// paypal tab

			_stateMachine.Configure(InfinitePackSellingStateWithStripe.OpenPayPalTab)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CloseClicked, InfinitePackSellingStateWithStripe.EnterKey)
				.Permit(InfinitePackStateMachineTriggerWithStripe.PayPalTabClosed, InfinitePackSellingStateWithStripe.StripeShoppingCart)
				.Permit(InfinitePackStateMachineTriggerWithStripe.OfferPayPalButtonClicked, InfinitePackSellingStateWithStripe.OpenPayPalShoppingCart)
				.Ignore(InfinitePackStateMachineTriggerWithStripe.PayPalTabOpened)
				.OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTriggerWithStripe.PayPalTabOpened), OnPayPalTabOpened);

			// Reached by OfferPayPalButtonClicked from Offer or from the PayPal tab; both entry
			// actions run on either route, so CloseStripeShoppingCart is raised even on the route
			// from Offer, and the Fire call must carry an IOffer first. In the tab state, a
			// repeated PayPalTabOpened is ignored: it is still pushed on the history but raises no
			// second event and no exception, while PayPalTabClosed returns to the Stripe cart.
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.OpenPayPalShoppingCart)
				.Permit(InfinitePackStateMachineTriggerWithStripe.PayPalShoppingCartOpened, InfinitePackSellingStateWithStripe.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTriggerWithStripe.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
				.OnEntry(CloseStripeShoppingCartView);

			// stripe
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.StripeShoppingCart)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CloseClicked, InfinitePackSellingStateWithStripe.EnterKey)
				.Permit(InfinitePackStateMachineTriggerWithStripe.PayClicked, InfinitePackSellingStateWithStripe.PaymentProcessing)
				.Permit(InfinitePackStateMachineTriggerWithStripe.PayPalTabOpened, InfinitePackSellingStateWithStripe.OpenPayPalTab)
				.OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTriggerWithStripe.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
				.OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTriggerWithStripe.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);

			// All three payment outcomes return to StripeShoppingCart, and only
			// PaymentProcessSuccessful, through the cart's second OnEntryFrom, raises
			// StripeShoppingCartPaymentProcessSuccessful. The cart's outgoing triggers are
			// CloseClicked, PayClicked and PayPalTabOpened, so after a success the machine stays
			// in the cart until one of them is fired. Entering here through PayClicked needs an
			// IPaymentInfo as the first parameter.
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.PaymentProcessing)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CardPreCheckFail, InfinitePackSellingStateWithStripe.StripeShoppingCart)
				.Permit(InfinitePackStateMachineTriggerWithStripe.PaymentProcessSuccessful, InfinitePackSellingStateWithStripe.StripeShoppingCart)
				.Permit(InfinitePackStateMachineTriggerWithStripe.PaymentProcessFail, InfinitePackSellingStateWithStripe.StripeShoppingCart)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CloseClicked, InfinitePackSellingStateWithStripe.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTriggerWithStripe.PayClicked), OnStripeShoppingCartPayButtonClicked);

			// Closing key entry here ends the flow; EnterKeyGetKey sends the user back to Offer,
			// which raises OfferShow again.
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.EnterKey)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CloseClicked, InfinitePackSellingStateWithStripe.Completed)
				.Permit(InfinitePackStateMachineTriggerWithStripe.EnterKeyTyping, InfinitePackSellingStateWithStripe.EnterKeyTyping)
				.Permit(InfinitePackStateMachineTriggerWithStripe.EnterKeyGetKey, InfinitePackSellingStateWithStripe.Offer)
				.OnEntry(OnEnterKeyShow);

			// Each EnterKeyTyping fire re-enters this state and reruns OnEnterKeyTyping with the
			// string passed, so firing with "A" then "AB" gives two events.
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.EnterKeyTyping)
				.PermitReentry(InfinitePackStateMachineTriggerWithStripe.EnterKeyTyping)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CloseClicked, InfinitePackSellingStateWithStripe.Completed)
				.Permit(InfinitePackStateMachineTriggerWithStripe.EnterKeyAccept, InfinitePackSellingStateWithStripe.EnterKeyAccept)
				.Permit(InfinitePackStateMachineTriggerWithStripe.EnterKeyGetKey, InfinitePackSellingStateWithStripe.Offer)
				.OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTriggerWithStripe.EnterKeyTyping), OnEnterKeyTyping);

			// Reached only from EnterKeyTyping, so the EnterKeyAccept fire must carry the key
			// string as its first parameter.
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.EnterKeyAccept)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CloseClicked, InfinitePackSellingStateWithStripe.Completed)
				.Permit(InfinitePackStateMachineTriggerWithStripe.SuccessDialogShow, InfinitePackSellingStateWithStripe.SuccessDialog)
				.OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTriggerWithStripe.EnterKeyAccept), OnEnterKeyAccept);

			// Closing returns straight to Initial and skips Completed, so no Completed event is
			// raised on this branch.
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.EnterKeyInstalled)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CloseClicked, InfinitePackSellingStateWithStripe.Initial)
				.OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTriggerWithStripe.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

			// CloseClicked is ignored while the success dialog is up; only SuccessDialogOkClicked,
			// which OnSuccessDialog fires itself after raising SuccessDialog, leaves it.
			_stateMachine.Configure(InfinitePackSellingStateWithStripe.SuccessDialog)
				.Ignore(InfinitePackStateMachineTriggerWithStripe.CloseClicked)
				.Permit(InfinitePackStateMachineTriggerWithStripe.SuccessDialogOkClicked, InfinitePackSellingStateWithStripe.Completed)
				.OnEntry(OnSuccessDialog);

			_stateMachine.Configure(InfinitePackSellingStateWithStripe.Completed)
				.Permit(InfinitePackStateMachineTriggerWithStripe.CompletedEventFired, InfinitePackSellingStateWithStripe.Initial)
				.OnEntry(OnCompleted);
		}
		
		private void OnBarrierShow()
		{
			_wrapper.Execute(() => BarrierShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnCompleted()
		{
			// Completed listeners run before the machine goes back to Initial; the follow-up goes
			// through Fire, so it is recorded and a refusal is rewrapped.
			_wrapper.Execute(() =>
			{
				Completed?.Invoke();
				Fire(InfinitePackStateMachineTriggerWithStripe.CompletedEventFired);
			});
		}

		private void OnSuccessDialog()
		{
			// Fires SuccessDialogOkClicked directly on Stateless, not through Fire, so that
			// trigger never appears in the history and a refusal keeps Stateless's plain message.
			_wrapper.Execute(() =>
			{
				SuccessDialog?.Invoke(this, EventArgs.Empty);
				_stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.SuccessDialogOkClicked);
			});
		}

		/// <summary>
		/// The trigger is pushed before firing, so a refused one heads its own report. The (object)
		/// cast passes the whole parameters array as the single TriggerWithParameters&lt;object&gt;
		/// argument that entry actions cast back to object[]. Triggers whose entry action reads
		/// index 0 need at least one parameter; otherwise an IndexOutOfRangeException escapes,
		/// because it is not an InvalidOperationException.
		/// </summary>
		public void Fire(InfinitePackStateMachineTriggerWithStripe trigger, params object[] parameters)
		{
			try
			{
				_triggersStack.Push(trigger);
				_stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
			}
			catch (InvalidOperationException e)
			{
				// Example: after Initial -BarrierShow-> Barrier, Fire(PayClicked) is refused, and
				// the lines after Stateless's message read PayClicked then BarrierShow, newest
				// first; the stack is left empty and the original exception becomes
				// InnerException.
				var errorInformation = new StringBuilder();

				errorInformation.AppendLine(e.Message);
				errorInformation.AppendLine("Triggers stack:");
				while (true)
				{
					InfinitePackStateMachineTriggerWithStripe trig;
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
		private StateMachine<InfinitePackSellingStateWithStripe, InfinitePackStateMachineTriggerWithStripe>.TriggerWithParameters<object> WrapTriggerWithParameters(InfinitePackStateMachineTriggerWithStripe trigger)
		{
			return new StateMachine<InfinitePackSellingStateWithStripe, InfinitePackStateMachineTriggerWithStripe>.TriggerWithParameters<object>(trigger);
		}

		private void OnPayPalShoppingCartOpening(object param)
		{
			var parameters = (object[]) param;
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => PayPalShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}
		
		private void OnOfferShow()
		{
			_wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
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
		
		private void OnEnterKeyInstalledShow(object param)
		{
			var parameters = (object[]) param;
			var key = (string) parameters[0];

			_wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
		}
		
		/// <summary>
		/// Each of these handlers casts the first parameter to the type its event needs: IOffer for
		/// cart opening, and IPaymentInfo for pay, success and the PayPal tab. A wrong type throws
		/// InvalidCastException inside the transition.
		/// </summary>
		private void OnStripeShoppingCartOpening(object param)
		{
			var parameters = (object[]) param;
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => StripeShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnStripeShoppingCartPayButtonClicked(object param)
		{
			var parameters = (object[]) param;
			var paymentInfo = (IPaymentInfo) parameters[0];
			_wrapper.Execute(() => StripeShoppingCartPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(paymentInfo)));
		}

		private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
		{
			var parameters = (object[]) param;
			var paymentInfo = (IPaymentInfo) parameters[0];
			// The success args are built with a null second argument; only the payment info from
			// the first Fire parameter is passed.
			_wrapper.Execute(() => StripeShoppingCartPaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(paymentInfo, null)));
		}

		private void OnPayPalTabOpened(object param)
		{
			var parameters = (object[]) param;
			var paymentInfo = (IPaymentInfo) parameters[0];
			_wrapper.Execute(() => PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(paymentInfo)));
		}
		
		/// <summary>
		/// Registered with plain OnEntry, so this runs on every entry into OpenPayPalShoppingCart,
		/// whatever the trigger.
		/// </summary>
		private void CloseStripeShoppingCartView()
		{
			_wrapper.Execute(() => CloseStripeShoppingCart?.Invoke(this, EventArgs.Empty));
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
