/*
 * Runs the super sale dialog as a Stateless machine kept in CurrentState. The host calls Fire with
 * a trigger and its values, and entry handlers turn them into events raised through the executor.
 * A run starts with OfferShow and goes either through a PayPal or FastSpring page or straight to
 * key entry, then ends in Completed, whose handler returns the machine to Initial. Get-key from
 * key entry returns to the offer screen, and the free-key path passes through OpenReferalUrl on
 * its own. Every trigger given to Fire is recorded, so a refused transition can report the
 * triggers that led to it.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.SuperSale
{
	/// <summary>
	/// Sales flow for the super sale offer. Payment buttons open external pages and then fall back
	/// to key entry. There is no discount offer: closing the offer or key entry ends the flow.
	/// </summary>
	public class FvdSuperSalePackStateMachine : IFvdSuperSalePackStateMachine, IDotGraphExportable
	{
		private readonly IExecutor _wrapper;
		private readonly StateMachine<FvdSuperSalePackSellingState, FvdSuperSalePackStateMachineTrigger> _stateMachine;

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
		/// Every trigger passed to Fire is kept here until the machine is back in Initial or a
		/// refused transition drains it into the error message.
		/// </summary>
		private readonly ConcurrentStack<FvdSuperSalePackStateMachineTrigger> _triggersStack = new ConcurrentStack<FvdSuperSalePackStateMachineTrigger>();

		public FvdSuperSalePackStateMachine(IExecutor wrapper, FvdSuperSalePackSellingState initial = FvdSuperSalePackSellingState.Initial)
		{
			_wrapper = wrapper;

			CurrentState = initial;
			// CurrentState is the storage: the machine reads and writes the state only through
			// these lambdas. Constructing in a state other than Initial runs no entry action for
			// it.
			_stateMachine = new StateMachine<FvdSuperSalePackSellingState, FvdSuperSalePackStateMachineTrigger>(() => CurrentState, (s) => CurrentState = s);

			// Clearing on entry to Initial means each run's error report lists only that run's
			// triggers.
			_stateMachine.Configure(FvdSuperSalePackSellingState.Initial)
				.Permit(FvdSuperSalePackStateMachineTrigger.OfferShow, FvdSuperSalePackSellingState.Offer)
				.Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyInstalledShow, FvdSuperSalePackSellingState.EnterKeyInstalled)
				.OnEntry(_triggersStack.Clear);

			// Offer is entered from Initial and again by EnterKeyGetKey from either key-entry
			// state, so OfferShow can be raised more than once in one run.
			_stateMachine.Configure(FvdSuperSalePackSellingState.Offer)
				.Permit(FvdSuperSalePackStateMachineTrigger.OfferPayPalButtonClicked, FvdSuperSalePackSellingState.OpenPayPalUrl)
				.Permit(FvdSuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked, FvdSuperSalePackSellingState.OpenFastSpringUrl)
				.Permit(FvdSuperSalePackStateMachineTrigger.OfferAlreadyHaveKeyClicked, FvdSuperSalePackSellingState.EnterKey)
				.Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Completed)
				.OnEntry(OnOfferShow);

			// Both payment states need UrlOpened from the host before moving on to key entry.
			// Their handlers take the IOffer at index 0 of Fire's values.
			_stateMachine.Configure(FvdSuperSalePackSellingState.OpenPayPalUrl)
				.Permit(FvdSuperSalePackStateMachineTrigger.UrlOpened, FvdSuperSalePackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

			_stateMachine.Configure(FvdSuperSalePackSellingState.OpenFastSpringUrl)
				.Permit(FvdSuperSalePackStateMachineTrigger.UrlOpened, FvdSuperSalePackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

			// This machine raises no referral event, so nobody outside fires OpenedReferalUrl: the
			// machine fires it itself and lands in EnterKeyTyping, raising no EnterKeyTyping event.
			_stateMachine.Configure(FvdSuperSalePackSellingState.OpenReferalUrl)
				.Permit(FvdSuperSalePackStateMachineTrigger.OpenedReferalUrl, FvdSuperSalePackSellingState.EnterKeyTyping)
				.OnEntry(OnReferalUrlOpening);

			// EnterKeyShow is raised on every entry here, whether from a payment page, from the
			// offer's already-have-key button or on the host's own call.
			_stateMachine.Configure(FvdSuperSalePackSellingState.EnterKey)
				.Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Completed)
				.Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyTyping, FvdSuperSalePackSellingState.EnterKeyTyping)
				.Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyGetKey, FvdSuperSalePackSellingState.Offer)
				.Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyGetFreeKey, FvdSuperSalePackSellingState.OpenReferalUrl)
				.OnEntry(OnEnterKeyShow);

			// Each EnterKeyTyping re-enters this state and raises the event again with the new
			// key, so the host sees every keystroke.
			_stateMachine.Configure(FvdSuperSalePackSellingState.EnterKeyTyping)
				.PermitReentry(FvdSuperSalePackStateMachineTrigger.EnterKeyTyping)
				.Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Completed)
				.Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyAccept, FvdSuperSalePackSellingState.EnterKeyAccept)
				.Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyGetKey, FvdSuperSalePackSellingState.Offer)
				.Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyGetFreeKey, FvdSuperSalePackSellingState.OpenReferalUrl)
				.OnEntryFrom(WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			_stateMachine.Configure(FvdSuperSalePackSellingState.EnterKeyAccept)
				.Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Completed)
				.Permit(FvdSuperSalePackStateMachineTrigger.SuccessDialogShow, FvdSuperSalePackSellingState.SuccessDialog)
				.OnEntryFrom(WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

			// This state is reached only from Initial and closes straight back to it, skipping
			// Completed, so the Completed event is not raised.
			_stateMachine.Configure(FvdSuperSalePackSellingState.EnterKeyInstalled)
				.Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Initial)
				.OnEntryFrom(WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

			_stateMachine.Configure(FvdSuperSalePackSellingState.SuccessDialog)
				.Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Completed)
				.Permit(FvdSuperSalePackStateMachineTrigger.SuccessDialogOkClicked, FvdSuperSalePackSellingState.Completed)
				.OnEntry(OnSuccessDialog);

			// Completed always hands control back to Initial through its own entry action, so a
			// new run can start with OfferShow.
			_stateMachine.Configure(FvdSuperSalePackSellingState.Completed)
				.Permit(FvdSuperSalePackStateMachineTrigger.CompletedEventFired, FvdSuperSalePackSellingState.Initial)
				.OnEntry(OnCompleted);
		}

		public FvdSuperSalePackSellingState CurrentState { get; private set; }

		/// <summary>
		/// OfferPayPalButtonClicked and OfferFastSpringButtonClicked need an IOffer as the first
		/// value. EnterKeyTyping, EnterKeyAccept and EnterKeyInstalledShow need a string key. Other
		/// triggers may be fired with no values.
		/// </summary>
		public void Fire(FvdSuperSalePackStateMachineTrigger trigger, params object[] parameters)
		{
			try
			{
				_triggersStack.Push(trigger);
				// The cast passes the params array as one argument, so every entry handler that
				// takes a parameter receives object[] and reads index 0.
				_stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
			}
			catch (InvalidOperationException e)
			{
				var errorInformation = new StringBuilder();

				errorInformation.AppendLine(e.Message);
				errorInformation.AppendLine("Triggers stack:");
				// Triggers come out newest first. Example: Fire(OfferShow), then
				// Fire(OfferPayPalButtonClicked, offer), then Fire(CloseClicked) in OpenPayPalUrl
				// is refused. The message lists CloseClicked, OfferPayPalButtonClicked and
				// OfferShow, and the stack ends empty.
				while (true)
				{
					FvdSuperSalePackStateMachineTrigger trig;
					if (!_triggersStack.TryPop(out trig)) break;
					errorInformation.AppendLine(trig.ToString());
				}

				throw new InvalidOperationException(errorInformation.ToString(), e);
			}
		}

		private StateMachine<FvdSuperSalePackSellingState, FvdSuperSalePackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger trigger)
		{
			// Entry handlers are matched by the trigger value inside the wrapper, so creating a
			// new wrapper on every call works.
			return new StateMachine<FvdSuperSalePackSellingState, FvdSuperSalePackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
		}

		private void OnOfferShow()
		{
			_wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnUrlPayPalOpening(object param)
		{
			var parameters = (object[]) param;
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnUrlFastspringOpening(object param)
		{
			var parameters = (object[]) param;
			var offer = (IOffer) parameters[0];
			_wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnReferalUrlOpening()
		{
			// Going through Fire records OpenedReferalUrl on the trigger stack with an empty value
			// array. The move to EnterKeyTyping needs no action from the host.
			_wrapper.Execute(() => Fire(FvdSuperSalePackStateMachineTrigger.OpenedReferalUrl));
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
		/// The host's dialog is over when the SuccessDialog handlers return, so the OK trigger is
		/// fired right after them and the sale completes.
		/// </summary>
		private void OnSuccessDialog()
		{
			_wrapper.Execute(() =>
			{
				SuccessDialog?.Invoke(this, EventArgs.Empty);
				// Fired on the inner machine rather than through Fire, so SuccessDialogOkClicked
				// is not pushed onto the trigger stack.
				_stateMachine.Fire(FvdSuperSalePackStateMachineTrigger.SuccessDialogOkClicked);
			});
		}

		private void OnCompleted()
		{
			_wrapper.Execute(() =>
				                 {
					                 Completed?.Invoke();
					                 // Completed handlers run before the return to Initial, which
					                 // then clears the trigger stack.
					                 Fire(FvdSuperSalePackStateMachineTrigger.CompletedEventFired);
				                 });
		}

		public string ExportToDotGraph()
		{
			// Renders the configured states and transitions as Graphviz DOT text.
			return _stateMachine.ToDotGraph();
		}
	}
}
