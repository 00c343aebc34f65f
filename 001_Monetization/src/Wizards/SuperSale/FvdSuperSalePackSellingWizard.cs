/*
 * Runs one super sale pack selling session by pairing a state machine with a UI service. The
 * constructor passes this object to the UI service as its offer and enter-key handler. User
 * actions then arrive through the Handle methods, and most of them only fire a trigger. The state
 * machine answers by raising events, and the private handlers subscribed in the constructor do the
 * work: showing forms, starting PayPal or FastSpring payments, checking and activating keys, and
 * sending analytics. Start fires the first trigger.
 */
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.FVC.SuperSale;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.SuperSale;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.SuperSale;
using System;

namespace Monetization.Wizards.SuperSale
{
	public class FvdSuperSalePackSellingWizard : IFvdSuperSalePackSellingWizard, IOfferResultHandler, ICloseHandler,
													IEnterKeyResultHandler, ISuperSalePackSellingWizardSpy
	{
		public event Action Completed;

		private readonly IFvdSuperSalePackStateMachine _fvdSuperSalePackStateMachine;
		private readonly IPack _superSalePack;
		private readonly ILicenseChecker _licenseChecker;
		private readonly IFvdSuperSalePackUiService _packSaleUiService;
		private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
		private readonly Analytics.IAnalytics _analytics;
		private readonly IPaymentSystem _payPalPaymentSystem;
		private readonly IPaymentSystem _fastSpringPaymentSystem;
		private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
		private readonly IReactivateKeyService _reactivateKeyService;
		private readonly ICompatibilityChecker _inAppCompatibilityChecker;
		private readonly IOfferAnalyticsSender _offerAnalyticsSender;
		
		/// <summary>
		/// Made once per wizard instance, so every SuperSalePackShowOfferEvent from one session
		/// carries the same id.
		/// </summary>
		private readonly Guid _wizardSessionId = Guid.NewGuid();

		public FvdSuperSalePackSellingWizard(IPack superSalePack, ILicenseChecker licenseChecker, 
			IFvdSuperSalePackStateMachine fvdSuperSalePackStateMachine, IFvdSuperSalePackUiService packSaleUiService, 
			IKeyActivationStatisticsSender keyActivationStatisticsSender, Analytics.IAnalytics analytics, 
			IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem, IReactivateKeyService reactivateKeyService, ICompatibilityChecker inAppCompatibilityChecker, IOfferAnalyticsSender offerAnalyticsSender)
		{
			_fvdSuperSalePackStateMachine = fvdSuperSalePackStateMachine;
			_superSalePack = superSalePack;
			_licenseChecker = licenseChecker;
			_packSaleUiService = packSaleUiService;
			_keyActivationStatisticsSender = keyActivationStatisticsSender;
			_analytics = analytics;
			_payPalPaymentSystem = payPalPaymentSystem;
			_fastSpringPaymentSystem = fastSpringPaymentSystem;
			_inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;

			// _reactivateKeyService, _inAppCompatibilityChecker and _offerAnalyticsSender are
			// assigned only after this block. Nothing raised during construction may therefore
			// reach handlers that read them.
			_packSaleUiService.InitializeViewModels(this, this);
			_fvdSuperSalePackStateMachine.OfferShow += ShowOffer;
			_fvdSuperSalePackStateMachine.EnterKeyShow += KeyEnter;
			_fvdSuperSalePackStateMachine.UrlPayPalOpening += UrlPayPalOpening;
			_fvdSuperSalePackStateMachine.UrlFastspringOpening += UrlFastspringOpening;
			_fvdSuperSalePackStateMachine.EnterKeyTyping += KeyEnterTyping;
			_fvdSuperSalePackStateMachine.EnterKeyAccept += KeyEnterAccept;
			_fvdSuperSalePackStateMachine.SuccessDialog += ShowSuccessDialog;
			_fvdSuperSalePackStateMachine.EnterKeyInstalled += EnterKeyInstalled;
			// The lambda reads Completed at raise time, so subscribers added after construction
			// are still notified, and having none is allowed.
			_fvdSuperSalePackStateMachine.Completed += () => { Completed?.Invoke(); };
			_reactivateKeyService = reactivateKeyService;
			_inAppCompatibilityChecker = inAppCompatibilityChecker;
			_offerAnalyticsSender = offerAnalyticsSender;
		}

		public FvdSuperSalePackSellingState State {
			get {
				return _fvdSuperSalePackStateMachine.CurrentState;
			}
		}

		public ISuperSalePackUiServiceSpy PackSaleUiService
		{
			get
			{
				// The explicit cast throws InvalidCastException if the injected UI service does
				// not also implement the spy interface.
				return (ISuperSalePackUiServiceSpy)_packSaleUiService;
			}
		}

		public void HandleClose() {
			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.CloseClicked);
		}

		public void HandleAlreadyHaveKey() {
			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
		}

		public void HandlePayWithPayPal(IOffer offer) {
			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.OfferPayPalButtonClicked, offer);
		}

		public void HandlePayWithCard(IOffer offer) {
			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
		}

		public void HandleKeyChanged(string key) {
			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.EnterKeyTyping, key);
		}

		public void HandleEnteredKeyAccept(string key) {
			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.EnterKeyAccept, key);
		}

		public void HandleGetKeyLink() {
			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.EnterKeyGetKey);
		}

		public void HandleReactivateKeyLink(string key) {
			// Bypasses the state machine. On success it activates the pack and closes the
			// enter-key form directly, without firing SuccessDialogShow. On failure it does
			// nothing.
			if (_reactivateKeyService.TryReactivateKey(key)) {
				_superSalePack.Activate(key);
				_keyActivationStatisticsSender?.SendKeyActivation(key);

				_packSaleUiService.CloseEnterKey();
			}
		}

		public void HandleGetFreeKeyLink(string key)
		{
			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.EnterKeyGetFreeKey, key);
		}

		/// <summary>
		/// Call only after construction, because the handlers reacting to these triggers are
		/// subscribed there. An installed pack goes straight to the installed-key form with its
		/// current license key; otherwise the offer is shown.
		/// </summary>
		public void Start() {
			if (_superSalePack.IsInstalled) {
				_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.EnterKeyInstalledShow, _superSalePack.GetLicense().Key);
			} else {
				_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.OfferShow);
			}
		}

		private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {
			// Each click gets a fresh payment id. Pay runs before analytics, so if it throws, no
			// click events are sent and UrlOpened is not fired.
			var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer); 

			_payPalPaymentSystem.Pay(paymentInfo);

			SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.UrlOpened);
		}

		private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {
			// Analytics go out before payment here, the reverse of the PayPal path. The in-app
			// FastSpring system is used when the compatibility checker allows it, otherwise the
			// web FastSpring system; either way UrlOpened follows.
			SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs);
			var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer); 

			if (_inAppCompatibilityChecker.IsCompatible()) {
				_inAppFastSpringPaymentSystem.Pay(paymentInfo); ;
			} else {
				_fastSpringPaymentSystem.Pay(paymentInfo);
			}
			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.UrlOpened);
		}

		private void KeyEnterTyping(object sender, KeyChangedEventArgs e) {
			KeyValidationResult keyValidationResult = null;
			// The result is read as soon as this call returns, so the check must have run
			// synchronously inside the disabled key-entry context; otherwise null reaches both
			// handlers below. The reactivation service sees the result before the form applies it.
			_packSaleUiService.ExecuteInDisabledKeyEnterContext(() => {
				keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
			});
			_reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
			_packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
		}

		private void KeyEnterAccept(object sender, KeyChangedEventArgs e) {
			// Activates with the key as typed; checking happens only in KeyEnterTyping.
			// SuccessDialogShow is fired before the enter-key form closes.
			_superSalePack.Activate(e.Key);
			_keyActivationStatisticsSender?.SendKeyActivation(e.Key);
			_fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.SuccessDialogShow);
			_packSaleUiService.CloseEnterKey();
		}

		private void ShowSuccessDialog(object sender, EventArgs e) {
			_packSaleUiService.ShowSuccessDialog();
		}

		private void EnterKeyInstalled(object sender, KeyChangedEventArgs e) {
			_packSaleUiService.ShowEnterKeyInstalled(e.Key);
		}

		private void KeyEnter(object sender, EventArgs e) {
			_packSaleUiService.ShowEnterKey();
		}

		private void ShowOffer(object sender, EventArgs e) {
			SendShowOfferEvent(PackType.SuperSalePack.ToString());
			
			_packSaleUiService.ShowOffer();
		}
		/// <summary>
		/// packName reaches only the offer analytics sender; the two IAnalytics events use a fixed
		/// label and the session id.
		/// </summary>
		private void SendShowOfferEvent(string packName) {
			_analytics.HandleEvent(new ShowPackOfferEvent("Super Sale Pack", false, null));
			_analytics.HandleEvent(new SuperSalePackShowOfferEvent(_wizardSessionId));
			_offerAnalyticsSender.SendShowOfferEvent(packName, null);
		}

		/// <summary>
		/// The first ClickPaymentButtonEvent always tags OfferType.SuperSaleCoupon; the second tags
		/// the accepted offer's own type. The FastSpring method below mirrors this with "card",
		/// "FS" and "fastspring".
		/// </summary>
		private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs) {
			_analytics.HandleEvent(new SuperSalePaymentButtonClickEvent("paypal"));
			_analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale", "PP", OfferType.SuperSaleCoupon.ToString()));
			_analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()));
			_offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
		}

		private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs) {
			_analytics.HandleEvent(new SuperSalePaymentButtonClickEvent("card"));
			_analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale", "FS", OfferType.SuperSaleCoupon.ToString()));
			_analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString()));
			_offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring", null);
		}
	}
}
