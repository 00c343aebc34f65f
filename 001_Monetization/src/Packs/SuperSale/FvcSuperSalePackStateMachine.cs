/*
 * Runs a card-only sales dialog as a Stateless machine whose state is stored in CurrentState,
 * turning each trigger the host passes to Fire into one of the public events. Fire records the
 * trigger on a stack and wraps it so its value array reaches the entry handlers. When a transition
 * is refused, Fire rethrows with the triggers that led there. Entry handlers read their offer or
 * key from index 0 of that array and raise events through the executor. Completed's handler fires
 * CompletedEventFired itself, which returns the machine to Initial and empties the stack for the
 * next run.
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
	/// Card-only sales flow for one offer. There is no offer screen: the flow starts at checkout and
	/// then falls back to key entry, where closing ends the flow.
	/// </summary>
	public class FvcSuperSalePackStateMachine : IFvcSuperSalePackStateMachine, IDotGraphExportable
	{
		private readonly IExecutor _wrapper;
		private readonly StateMachine<FvcSuperSalePackSellingState, FvcSuperSalePackStateMachineTrigger> _stateMachine;

		/// <summary>
		/// The offer of the last checkout, opened again when the key-entry get-key link is used.
		/// </summary>
		private IOffer _offer;

		/// <summary>
		/// Raised both for the first checkout and for every get-key reopening, each time with the
		/// stored offer.
		/// </summary>
		public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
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
		private readonly ConcurrentStack<FvcSuperSalePackStateMachineTrigger> _triggersStack = new ConcurrentStack<FvcSuperSalePackStateMachineTrigger>();

		/// <summary>
		/// Starting in a state other than Initial runs no entry action for that state, because
		/// Stateless runs entry actions only on transitions.
		/// </summary>
		public FvcSuperSalePackStateMachine(IExecutor wrapper, FvcSuperSalePackSellingState initial = FvcSuperSalePackSellingState.Initial)
		{
			_wrapper = wrapper;

			CurrentState = initial;
			// The machine reads and writes CurrentState through these two lambdas, so the property
			// is the only copy of the state.
			_stateMachine = new StateMachine<FvcSuperSalePackSellingState, FvcSuperSalePackStateMachineTrigger>(() => CurrentState, (s) => CurrentState = s);

			// Entering Initial clears the trigger stack, so a finished run leaves nothing behind
			// for the next run's error message.
			_stateMachine.Configure(FvcSuperSalePackSellingState.Initial)
				.Permit(FvcSuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked, FvcSuperSalePackSellingState.OpenFastSpringUrl)
				.Permit(FvcSuperSalePackStateMachineTrigger.OfferAlreadyHaveKeyClicked, FvcSuperSalePackSellingState.EnterKey)
				.Permit(FvcSuperSalePackStateMachineTrigger.EnterKeyInstalledShow, FvcSuperSalePackSellingState.EnterKeyInstalled)
				.OnEntry(_triggersStack.Clear);

			// The get-key link reopens checkout for the offer of the first one.
			_stateMachine.Configure(FvcSuperSalePackSellingState.OpenFastSpringUrl)
				.Permit(FvcSuperSalePackStateMachineTrigger.UrlOpened, FvcSuperSalePackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening)
				.OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.EnterKeyGetKey), OnUrlFastspringReopening);

			// With no offer to return to, closing key entry ends the flow.
			_stateMachine.Configure(FvcSuperSalePackSellingState.EnterKey)
				.Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.Completed)
				.Permit(FvcSuperSalePackStateMachineTrigger.EnterKeyTyping, FvcSuperSalePackSellingState.EnterKeyTyping)
				.Permit(FvcSuperSalePackStateMachineTrigger.EnterKeyGetKey, FvcSuperSalePackSellingState.OpenFastSpringUrl)
				.OnEntry(OnEnterKeyShow);

			// Reentry runs the entry handler again on each keystroke, raising EnterKeyTyping with
			// the latest key every time.
			_stateMachine.Configure(FvcSuperSalePackSellingState.EnterKeyTyping)
				.PermitReentry(FvcSuperSalePackStateMachineTrigger.EnterKeyTyping)
				.Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.Completed)
				.Permit(FvcSuperSalePackStateMachineTrigger.EnterKeyAccept, FvcSuperSalePackSellingState.EnterKeyAccept)
				.Permit(FvcSuperSalePackStateMachineTrigger.EnterKeyGetKey, FvcSuperSalePackSellingState.OpenFastSpringUrl)
				.OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			_stateMachine.Configure(FvcSuperSalePackSellingState.EnterKeyAccept)
				.Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.Completed)
				.Permit(FvcSuperSalePackStateMachineTrigger.SuccessDialogShow, FvcSuperSalePackSellingState.SuccessDialog)
				.OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

			// This state is entered only from Initial and closes straight back to it, so Completed
			// is not raised for it.
			_stateMachine.Configure(FvcSuperSalePackSellingState.EnterKeyInstalled)
				.Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.Initial)
				.OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

			// Both triggers lead to Completed, so closing the dialog and pressing OK end the run
			// the same way.
			_stateMachine.Configure(FvcSuperSalePackSellingState.SuccessDialog)
				.Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.Completed)
				.Permit(FvcSuperSalePackStateMachineTrigger.SuccessDialogOkClicked, FvcSuperSalePackSellingState.Completed)
				.OnEntry(OnSuccessDialog);

			_stateMachine.Configure(FvcSuperSalePackSellingState.Completed)
				.Permit(FvcSuperSalePackStateMachineTrigger.CompletedEventFired, FvcSuperSalePackSellingState.Initial)
				.OnEntry(OnCompleted);
		}

		public FvcSuperSalePackSellingState CurrentState { get; private set; }

		/// <summary>
		/// Triggers whose entry handler reads index 0 need at least one value:
		/// OfferFastSpringButtonClicked takes an IOffer, and EnterKeyTyping, EnterKeyAccept and
		/// EnterKeyInstalledShow take a string key.
		/// </summary>
		public void Fire(FvcSuperSalePackStateMachineTrigger trigger, params object[] parameters)
		{
			try
			{
				_triggersStack.Push(trigger);
				// The cast hands the whole params array over as the single trigger argument, so a
				// handler gets object[]; a trigger fired with no values gets an empty array.
				_stateMachine.Fire(WrapTriggerWithParameters(trigger), (object) parameters);
			}
			catch (InvalidOperationException e)
			{
				var errorInformation = new StringBuilder();

				errorInformation.AppendLine(e.Message);
				errorInformation.AppendLine("Triggers stack:");
				// The stack is drained newest first. Example: after
				// Fire(OfferFastSpringButtonClicked, offer) and Fire(UrlOpened), the machine is in
				// EnterKey, where Fire(SuccessDialogShow) is refused. The message then lists
				// SuccessDialogShow, UrlOpened and OfferFastSpringButtonClicked, and the stack is
				// left empty.
				while (true)
				{
					FvcSuperSalePackStateMachineTrigger trig;
					if (!_triggersStack.TryPop(out trig)) break;
					errorInformation.AppendLine(trig.ToString());
				}

				throw new InvalidOperationException(errorInformation.ToString(), e);
			}
		}

		private StateMachine<FvcSuperSalePackSellingState, FvcSuperSalePackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger trigger)
		{
			// A fresh wrapper per call is enough, because entry handlers are matched by the
			// underlying trigger value and not by wrapper instance.
			return new StateMachine<FvcSuperSalePackSellingState, FvcSuperSalePackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
		}

		private void OnUrlFastspringOpening(object param)
		{
			var parameters = (object[]) param;
			// The field is not cleared when the machine returns to Initial, and it stays null
			// until the first checkout.
			_offer = (IOffer) parameters[0];
			OnUrlFastspringReopening(param);
		}

		/// <summary>
		/// The key that comes with EnterKeyGetKey is not used.
		/// </summary>
		private void OnUrlFastspringReopening(object param)
		{
			// The offer is copied now, so the event carries the offer current at entry whenever
			// the executor runs the action.
			var offer = _offer;
			_wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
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
				// This trigger is fired on the inner machine and not through Fire, so it is never
				// pushed onto the trigger stack.
				_stateMachine.Fire(FvcSuperSalePackStateMachineTrigger.SuccessDialogOkClicked);
			});
		}

		private void OnCompleted()
		{
			_wrapper.Execute(() =>
				                 {
					                 Completed?.Invoke();
					                 // This call goes through Fire, so the trigger is pushed and
					                 // then cleared by Initial's entry action.
					                 Fire(FvcSuperSalePackStateMachineTrigger.CompletedEventFired);
				                 });
		}

		public string ExportToDotGraph()
		{
			// Renders the configured states and transitions as Graphviz DOT text.
			return _stateMachine.ToDotGraph();
		}
	}
}
