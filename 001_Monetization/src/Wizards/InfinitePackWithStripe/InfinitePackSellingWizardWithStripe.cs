/*
 * Drives the infinite-pack sale through a barrier popup, an offer screen, key entry, and PayPal or
 * card checkout, splitting the work between a state machine and a UI service. User actions arrive
 * through the handler interfaces and are only turned into triggers fired on the state machine. The
 * state machine answers by raising events, and the methods subscribed to them show or close
 * windows, start payments, activate keys and send analytics. Two fields carry state between these
 * calls, the current barrier view model and the current card cart view model, each kept so that
 * same instance can be closed later. The object must be fully constructed before Start or
 * StartWithoutBarrier fires the first trigger.
 */
using System;
using Analytics;
using Analytics.Events.FAC;
using Analytics.Events.ShoppingCartEvents;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using JetBrains.Annotations;
using Monetization.ResultHandlers;
using Monetization.Packs;
using Monetization.Packs.InfinitePackWithStripe;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Wizards.InfinitePackWithStripe
{
	/// <summary>
	/// Acts as offer, close, enter-key, barrier and card-cart handler at once, so every UI callback
	/// funnels back into this object's state machine.
	/// </summary>
	[UsedImplicitly]
    public class InfinitePackSellingWizardWithStripe : IInfinitePackSellingWizardWithStripe, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IBarrierHandler, IStripeShoppingCartHandler
	{
		private readonly IPack _infinitePack;
	    private readonly ILicenseChecker _licenseChecker;
	    private readonly IInfinitePackStateMachineWithStripe _stateMachine;
	    private readonly IPackSaleUiService _packSaleUiService;
	    private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
	    private readonly IPaymentSystem _payPalPaymentSystem;
	    private readonly IAnalytics _analytics;
	    private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
	    private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
	    /// <summary>
	    /// Set by ShowBarrier and read by HandleAccept to close that same popup; it stays null
	    /// until a barrier has been shown.
	    /// </summary>
	    private AudioDurationConstraintPopupViewModel _barrierViewModel;
		/// <summary>
		/// Holds the last card cart opened so a later close event targets it. A new cart opening
		/// replaces it, and closing does not clear it.
		/// </summary>
		private IShoppingCartViewModel _shoppingCartViewModel;

		public InfinitePackSellingWizardWithStripe(IPack infinitePack,
				ILicenseChecker licenseChecker,
				IInfinitePackStateMachineWithStripe stateMachine,
				IPackSaleUiService packSaleUiService,
				IKeyActivationStatisticsSender keyActivationStatisticsSender,
				IPaymentSystem payPalPaymentSystem,
				IAnalytics analytics,
				IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
				IWebPaymentAnalyticsSender paymentAnalyticsSender)
		{
			_infinitePack = infinitePack;
			_licenseChecker = licenseChecker;
			_stateMachine = stateMachine;
			_packSaleUiService = packSaleUiService;
			_keyActivationStatisticsSender = keyActivationStatisticsSender;
		    _analytics = analytics;
		    _payPalPaymentSystem = payPalPaymentSystem;
		    _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
		    _paymentAnalyticsSender = paymentAnalyticsSender;
		    // The UI service receives this object as handler before the event subscriptions below.
		    // ShowBarrier and StripeShoppingCartOpening pass it again for their own windows.
		    _packSaleUiService.InitializeViewModels(this, this);

			// All subscriptions happen here, once, so the handlers are attached before Start or
			// StartWithoutBarrier can fire a trigger.
			_stateMachine.BarrierShow += ShowBarrier;
			_stateMachine.OfferShow += ShowOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
		    _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
		    _stateMachine.StripeShoppingCartOpening += StripeShoppingCartOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.CloseStripeShoppingCart += StateMachineOnCloseStripeShoppingCart;
		    _stateMachine.StripeShoppingCartPayButtonClicked += StripeShoppingCartPayButtonClicked;
		    _stateMachine.StripeShoppingCartPaymentProcessSuccessful += StripeShoppingCartPaymentProcessSuccessful;
		    _stateMachine.PayPalTabOpened += PayPalTabOpened;
		    _stateMachine.EnterKeyInstalled += EnterKeyInstalled;

            // Completed is re-raised from the state machine's event, and with no outside
            // subscriber the null-conditional call does nothing.
            _stateMachine.Completed += () => Completed?.Invoke();
		}

		private void ShowBarrier(object o, EventArgs eventArgs)
		{
            // A new popup view model is built each time the barrier is shown, and the field keeps
            // the latest one so HandleAccept closes the popup on screen.
            _barrierViewModel = new AudioDurationConstraintPopupViewModel(new AudioDurationConstraintTextProvider());

			_packSaleUiService.ShowBarrier(_barrierViewModel, this);
		}

		/// <summary>
		/// Skips the barrier by firing OfferShow directly, the same trigger HandleAccept fires once
		/// the barrier is accepted.
		/// </summary>
		public void StartWithoutBarrier()
		{
			_stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.OfferShow);
		}

		public void Start()
		{
			_stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.BarrierShow);
		}

	    public void ShowEnterKeyInstalled()
	    {
	        // Reads the key of the pack's current license and passes it with the trigger.
	        // EnterKeyInstalled then receives a key in its event args and shows it.
	        _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.EnterKeyInstalledShow, _infinitePack.GetLicense().Key);
	    }

	    private void StateMachineOnCloseStripeShoppingCart(object sender, EventArgs e)
	    {
	        // A close event can arrive before any card cart has been opened, and then there is
	        // nothing to close.
	        if (_shoppingCartViewModel == null)
	    {
	            return;
	        }

	        _packSaleUiService.CloseStripeShoppingCart(_shoppingCartViewModel);
	    }

	    public event Action Completed;

		private void ShowOffer(object sender, EventArgs e)
		{
			// The event always reports PackType.Unlimited, the pack type both factory-built offers
			// carry.
			_analytics?.HandleEvent(new InfinitePackShowOfferEvent(PackType.Unlimited.ToString()));
			_packSaleUiService.ShowOffer();
		}

		private void KeyEnter(object sender, EventArgs e)
		{
			_packSaleUiService.ShowEnterKey();
		}

        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Each PayPal attempt gets a fresh Guid as its payment session id.
            PaymentInfo paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            // The payment is started first, then the click event is sent, and only then does the
            // PayPalShoppingCartOpened trigger tell the state machine the cart is open.
            _payPalPaymentSystem.Pay(paymentInfo);
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
            _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.PayPalShoppingCartOpened);
        }

        private void StripeShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // Analytics receive the offer's pack and type, for example Unlimited and Year for the
            // one-year offer, and the session id goes to the web payment sender.
            _analytics?.HandleEvent(new InfinitePackBuyButtonClickEvent(paymentInfo.Offer.Pack.ToString(), paymentInfo.Offer.Type.ToString()));
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            // The view model is stored so CloseStripeShoppingCart can later close this exact cart.
            // Because this object is the cart's handler, its pay, PayPal and result callbacks come
            // back through the IStripeShoppingCartHandler methods.
            _shoppingCartViewModel = _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);
            _packSaleUiService.ShowStripeShoppingCart(_shoppingCartViewModel, this);
		}

	    private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
		{
			// Runs on every key change, and the checker's result is applied straight to the
			// enter-key view.
			_packSaleUiService.ApplyKeyValidationResult(_licenseChecker.CheckKey(e.Key, true));
		}

		private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
		{
			// The pack is activated with the Key of a License built from the checker, while
			// statistics receive the key exactly as typed.
			License license = new License(_licenseChecker, e.Key);
            
            _infinitePack.Activate(license.Key);

            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            // The success dialog trigger is fired before the enter-key window is closed.
            _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.SuccessDialogShow);
			_packSaleUiService.CloseEnterKey();
		}

	    private void ShowSuccessDialog(object sender, EventArgs e)
	    {
	        _packSaleUiService.ShowSuccessDialog();
	    }

	    private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
	    {
	        _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

		#region IOfferResultHandler implementation

		public void HandleClose()
		{
			_stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.CloseClicked);
		}

		public void HandleAlreadyHaveKey()
		{
			_stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.OfferAlreadyHaveKeyClicked);
		}

		public void HandlePayWithPayPal(IOffer offer)
		{
			_stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.OfferPayPalButtonClicked, offer);
		}

	    public void HandlePayWithCard(IOffer offer)
	    {
	        _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.OfferStripeButtonClicked, offer);
	    }

        #endregion

        #region IEnterKeyResultHandler implementation

        public void HandleKeyChanged(string key)
		{
			_stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.EnterKeyTyping, key);
		}

		public void HandleEnteredKeyAccept(string key)
		{
			_stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.EnterKeyAccept, key);
		}

		public void HandleGetKeyLink()
		{
			_stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.EnterKeyGetKey);
		}

		void IEnterKeyResultHandler.HandleReactivateKeyLink(string key)
		{
		}

		public void HandleGetFreeKeyLink(string key)
		{
			_stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.EnterKeyGetFreeKey, key);
		}

		#endregion

	    private void StripeShoppingCartPayButtonClicked(object sender, PayButtonClickedEventArgs e)
	    {
	        // The payment system name is fixed to "Stripe" because this event is raised only from
	        // the card cart.
	        PayButtonClick payButtonClickEvent = new PayButtonClick(e.PaymentInfo.Offer.Pack.ToString(), "Stripe", e.PaymentInfo.Offer.Type.ToString());
	        _analytics?.HandleEvent(payButtonClickEvent);
	    }

	    private void StripeShoppingCartPaymentProcessSuccessful(object sender, SuccessfulPaymentEventArgs e)
	    {
        }

	    private void PayPalTabOpened(object sender, PayPalOpenedEventArgs e)
	    {
	        PayPalOpened payPalOpenedEvent = new PayPalOpened(e.PaymentInfo.Offer.Pack.ToString(), e.PaymentInfo.Offer.Type.ToString());
	        _analytics?.HandleEvent(payPalOpenedEvent);
	    }

	    private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
	    {
	        IEvent analyticsEvent;
	        // Only Year and Unlimited offers have a PayPal click event, and any other type returns
	        // without sending anything.
	        switch (offerAcceptedEventArgs.Offer.Type)
	        {
	            case OfferType.Year:
	                analyticsEvent = new InfinitePackPayPalOneYearClickEvent();
	                break;

	            case OfferType.Unlimited:
	                analyticsEvent = new InfinitePackPayPalUnlimitedClickEvent();
	                break;

	            default:
	                return;
	        }

	        _analytics?.HandleEvent(analyticsEvent);
	    }

        #region IStripeShoppingCartHandler implementation

        void IStripeShoppingCartHandler.HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.PayClicked, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayWithPayPalButtonClicked(IOffer offer)
        {
            // Choosing PayPal inside the card cart fires the same trigger that HandlePayWithPayPal
            // uses on the offer screen.
            _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.OfferPayPalButtonClicked, offer);
        }

        void IStripeShoppingCartHandler.HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo, string licenseKey)
        {
            // Both the payment info and the issued license key travel with the trigger.
            _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.PaymentProcessSuccessful, paymentInfo, licenseKey);
        }

        void IStripeShoppingCartHandler.HandlePaymentProcessFail()
        {
            _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.PaymentProcessFail);
        }

        void IStripeShoppingCartHandler.HandleCardPreCheckFail()
        {
            _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.CardPreCheckFail);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabOpened(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.PayPalTabOpened, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabClosed()
        {
            _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.PayPalTabClosed);
        }

        #endregion

        void IBarrierHandler.HandleAccept()
        {
            // The close request for the popup precedes the OfferShow trigger that leads to the
            // offer screen.
            _packSaleUiService.CloseBarrier(_barrierViewModel);
            _stateMachine.Fire(InfinitePackStateMachineTriggerWithStripe.OfferShow);
        }

        void IBarrierHandler.HandleShown()
        {
            // Only the barrier's display is reported, and accepting it sends no analytics of its
            // own.
            _analytics?.HandleEvent(new InfinitePackShowBarrierEvent());
        }
    }
}
