/*
 * Runs one sale of a mega pack through a state machine. User actions from the UI arrive through
 * the handler interfaces this class implements and become triggers fired on `_stateMachine`. The
 * machine's events come back to private handlers here, which call the UI service, start payments
 * and send analytics. `Start` fires the first trigger. Each payment click stores a new
 * `PaymentInfo` in `_paymentInfo`, which the auto-activation handlers and `InAppClosed` read
 * later, so a payment must have begun before those run. For products in the auto-activated list, a
 * detected in-app payment starts polling for a key, and closing the in-app window decides whether
 * to show the received key, wait for one, or report that no payment was detected.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Analytics;
using Analytics.Events.FVC;
using Common.Features;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Services.ReactivateKey;

namespace Monetization.Wizards.Mega
{
	/// <summary>
	/// Serves as the offer, close and enter-key result handler all at once, so the UI service is
	/// given this instance for those roles.
	/// </summary>
	public class MegaPackEverywhereSellingWizard : IMegaPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
	{
		/// <summary>
		/// An explicit cast, so reading this throws `InvalidCastException` when the injected UI
		/// service does not implement `IPackSaleUiServiceSpy`.
		/// </summary>
		public IPackSaleUiServiceSpy PackSaleUiService
		{
			get	{ return (IPackSaleUiServiceSpy)_packSaleUiService; }
		}

		/// <summary>
		/// Created once per wizard instance and passed to the per-offer click events and the
		/// Giraffe form event, so all events of one wizard carry the same id.
		/// </summary>
		private readonly Guid _wizardSessionId = Guid.NewGuid();
		private readonly IPack _megaPack;
		private readonly ILicenseChecker _licenseChecker;
		private readonly IMegaPackEverywhereStateMachine _stateMachine;
		private readonly IPackSaleUiService _packSaleUiService;
		private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
		private readonly IAnalytics _analytics;
		private readonly IPaymentSystem _payPalPaymentSystem;
		private readonly IPaymentSystem _fastSpringPaymentSystem;
		private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
		private readonly IPaymentSystem _paddlePaymentSystem;
		private readonly IPaymentSystem _inAppPaddlePaymentSystem;
		private readonly ICompatibilityChecker _inAppCompatibilityChecker;
		private readonly IReactivateKeyService _reactivateKeyService;
		private readonly IBusinessFeature _giraffeDisplayCondition;
		private readonly IOfferAnalyticsSender _offerAnalyticsSender;
		private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;
		private readonly MegaPackPurchaseFormSource _purchaseFormSource;
		private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
		private readonly IInAppSuccessfulPaymentDetector _inAppSuccessfulPaymentDetector;
		private readonly IAutoActivationService _autoActivationService;

		/// <summary>
		/// Replaced on every payment click with a new session id. `IsProductWithAutoActivatedKey`,
		/// the payment-detected handler and `InAppClosed` all read it, so they rely on a payment
		/// handler having run first.
		/// </summary>
		private PaymentInfo _paymentInfo;
		/// <summary>
		/// Written by `KeyEnterTyping` and read by `EnterKeyTypingClose`, so it holds the result
		/// for the most recently typed key.
		/// </summary>
		private KeyValidationResult _keyValidationResult;

		public MegaPackEverywhereSellingWizard(IPack megaPack,
			ILicenseChecker licenseChecker,
			IMegaPackEverywhereStateMachine stateMachine,
			IPackSaleUiService packSaleUiService,
			IKeyActivationStatisticsSender keyActivationStatisticsSender,
			IAnalytics analytics, 
			IPaymentSystem payPalPaymentSystem, 
			IPaymentSystem fastSpringPaymentSystem, 
			IPaymentSystem inAppFastSpringPaymentSystem, 
			IPaymentSystem paddlePaymentSystem, 
			IPaymentSystem inAppPaddlePaymentSystem, 
			ICompatibilityChecker inAppCompatibilityChecker, 
			IReactivateKeyService reactivateKeyService, 
			IBusinessFeature giraffeDisplayCondition, 
			IOfferAnalyticsSender offerAnalyticsSender, 
			IExtendablePaymentParametersBuilder paymentParametersBuilder, 
			MegaPackPurchaseFormSource purchaseFormSource, 
			IDiscountOfferAnalyticsSender discountOfferAnalyticsSender, 
			IInAppSuccessfulPaymentDetector inAppSuccessfulPaymentDetector, 
			IAutoActivationService autoActivationService)
		{
			_megaPack = megaPack;
			_licenseChecker = licenseChecker;
			_stateMachine = stateMachine;
			_packSaleUiService = packSaleUiService;
			_keyActivationStatisticsSender = keyActivationStatisticsSender;
			_analytics = analytics;
			_payPalPaymentSystem = payPalPaymentSystem;
			_fastSpringPaymentSystem = fastSpringPaymentSystem;
			_inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
			_paddlePaymentSystem = paddlePaymentSystem;
			_inAppPaddlePaymentSystem = inAppPaddlePaymentSystem;
			_inAppCompatibilityChecker = inAppCompatibilityChecker;
			// The wizard passes itself twice, filling both handler roles the UI service's view
			// models need.
			_packSaleUiService.InitializeViewModels(this, this);
			_stateMachine.OfferShow += ShowOffer;
			_stateMachine.DiscountOfferShow += ShowDiscountOffer;
			_stateMachine.EnterKeyShow += KeyEnter;
			_stateMachine.EnterReceivedKeyShow += EnterReceivedKey;
			_stateMachine.WaitingForKeyShow += WaitingForKey;
			_stateMachine.InAppClosed += InAppClosed;
			_stateMachine.UrlPayPalOpening += UrlPayPalOpening;
			_stateMachine.UrlFastspringOpening += UrlFastspringOpeningForTrial;
			_stateMachine.EnterKeyTyping += KeyEnterTyping;
			_stateMachine.EnterKeyAccept += KeyEnterAccept;
			_stateMachine.SuccessDialog += ShowSuccessDialog;
			_stateMachine.EnterKeyInstalled += EnterKeyInstalled;
			_stateMachine.EnterKeyTypingClose += EnterKeyTypingClose;
			// The lambda reads `Completed` only when the machine completes, so subscribers added
			// after construction are still reached; with no subscribers it does nothing.
			_stateMachine.Completed += () => Completed?.Invoke();
			_reactivateKeyService = reactivateKeyService;
			_giraffeDisplayCondition = giraffeDisplayCondition;
			_offerAnalyticsSender = offerAnalyticsSender;
			_paymentParametersBuilder = paymentParametersBuilder;
			_purchaseFormSource = purchaseFormSource;
			_discountOfferAnalyticsSender = discountOfferAnalyticsSender;
			_inAppSuccessfulPaymentDetector = inAppSuccessfulPaymentDetector;
			_autoActivationService = autoActivationService;
		}

		public event Action Completed;

		public MegaPackEverywhereSellingState State
		{
			get { return _stateMachine.CurrentState; }
		}

		private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
		{
			_packSaleUiService.ShowEnterKeyInstalled(e.Key);
		}

		private void ShowSuccessDialog(object sender, EventArgs e)
		{
			_packSaleUiService.ShowSuccessDialog();
		}

		private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
		{
			// Activates the pack and sends statistics only when a sender was injected. It fires
			// `SuccessDialogShow` before closing the enter-key UI.
			_megaPack.Activate(e.Key);
			_keyActivationStatisticsSender?.SendKeyActivation(e.Key);
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.SuccessDialogShow);
			_packSaleUiService.CloseEnterKey();
		}

		private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
		{
			// Cleared first, so the value passed on below comes only from checking this key and
			// never from earlier typing.
			_keyValidationResult = null;

			_packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
			{
				// The check runs inside the UI service's disabled key-entry context;
				// `tryRequestKey: true` is passed on every keystroke-driven check.
				_keyValidationResult = _licenseChecker.CheckKey(e.Key, tryRequestKey: true);
			});

			// The reactivate-key service sees the result before the UI applies it.
			_reactivateKeyService.HandleKeyValidationResult(_keyValidationResult);
			_packSaleUiService.ApplyKeyValidationResult(_keyValidationResult);
		}

		private void UrlPayPalOpening(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount)
		{
			// Each click gets a fresh session id, so repeated PayPal clicks produce distinct
			// sessions in analytics.
			_paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
			_payPalPaymentSystem.Pay(_paymentInfo);
			SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs, fromDiscount, _paymentInfo.PaymentSessionId);
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.UrlOpened);
		}

		private void UrlFastspringOpeningForTrial(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount)
		{
			_paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

			// Subscribes before paying, so a detection raised while `Pay` runs still reaches the
			// handler.
			if (IsProductWithAutoActivatedKey())
			{
				_inAppSuccessfulPaymentDetector.SuccessfulPaymentDetectedEvent += OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent;
			}

			// Stays true unless the result-reporting in-app system sets it. The plain in-app path
			// and the non-in-app path therefore always lead to `UrlOpened`.
			var result = true;

			if (_inAppCompatibilityChecker.IsCompatible())
			{
				var paymentSystemWithResult = _inAppFastSpringPaymentSystem as IPaymentSystemWithResult;

				if (paymentSystemWithResult != null)
				{
					paymentSystemWithResult.Pay(_paymentInfo, out result);
				}
				else
				{
					_inAppFastSpringPaymentSystem.Pay(_paymentInfo);
				}
			}
			else
			{
				_fastSpringPaymentSystem.Pay(_paymentInfo);
			}

			// Example: an in-app `Pay` reports false for an MP40 offer, so the else branch undoes
			// the subscription and returns to the offer. With the same false result for
			// `SupportGiraffe` (or one of the other three listed products), `UrlOpened` is still
			// fired. Analytics are sent below in either case.
			if (result || offerAcceptedEventArgs.Offer.Product == Products.SupportGiraffe 
				|| offerAcceptedEventArgs.Offer.Product == Products.SupportGiraffeMacPc 
				|| offerAcceptedEventArgs.Offer.Product == Products.ProductPage35RefundTest 
				|| offerAcceptedEventArgs.Offer.Product == Products.LuckyPackPremiumVideoConsumerPlusFvcPd40Test)
			{
				_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.UrlOpened);
			}
			else
			{
				// Reverses the subscription made above, so a failed payment cannot start key
				// polling later.
				_inAppSuccessfulPaymentDetector.SuccessfulPaymentDetectedEvent -= OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent;
				_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferShow);
			}

			SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs, fromDiscount, _paymentInfo.PaymentSessionId);
		}

		private void UrlPaddleOpening(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount)
		{
			// Follows the same pattern as the FastSpring path, but without a payment result.
			// Analytics are sent before `UrlOpened` here, whereas FastSpring fires the trigger
			// first.
			_paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

			if (IsProductWithAutoActivatedKey())
			{
				_inAppSuccessfulPaymentDetector.SuccessfulPaymentDetectedEvent += OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent;
			}

			if (_inAppCompatibilityChecker.IsCompatible())
			{
				_inAppPaddlePaymentSystem.Pay(_paymentInfo);
			}
			else
			{
				_paddlePaymentSystem.Pay(_paymentInfo);
			}

			SendAnalyticsOnPaddleButtonClicked(offerAcceptedEventArgs, fromDiscount, _paymentInfo.PaymentSessionId);
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.UrlOpened);
		}

		private bool IsProductWithAutoActivatedKey()
		{
			// Builds a new array on each call and checks whether the current offer's product is in
			// it. It reads `_paymentInfo`, so it needs a payment to have been started.
			return new[]
			{
				Products.VSD40Test,
				Products.VSD35Test,
				Products.LuckyPackPremiumVideoConsumerPlusFvcPd40Test,
				Products.ProductPage35Test,
				Products.MP35,
				Products.MP40,
				Products.SupportGiraffe,
				Products.SupportGiraffeMacPc,
				Products.ProductPage35RefundTest,
				Products.ApplyButton35RefundTest,
				Products.OfflineMixin35Test,
				Products.OfflineMixinTest,
				Products.ApplyButton35Test,
				Products.ApplyButtonTest,
				Products.OfflineMixin5x35Test,
				Products.OfflineMixinTest35x5,
				Products.EndScreen35Test,
				Products.EndScreenTest,
				Products.NsisWeekly35WinTest
			}.Contains(_paymentInfo.Offer.Product);
		}

		private void OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent()
		{
			// Logs the start of key activation, then polls for a key tied to the current payment's
			// session id.
			_analytics.HandleEvent(new KeyActivationProcessStartedEvent());
			_autoActivationService.StartTryingToReceiveKey(_paymentInfo.PaymentSessionId);
		}

		private void KeyEnter(object sender, EventArgs e)
		{
			// Drops the auto-activation callbacks that `InAppClosed` added, so a late key result
			// no longer fires triggers once this screen is shown.
			_autoActivationService.KeyReceived -= OnAutoActivationServiceOnKeyReceived;
			_autoActivationService.KeyReceiveFailed -= OnAutoActivationServiceOnKeyReceiveFailed;

			_analytics.HandleEvent(new ShowInsertKeyWindowEvent());
			_packSaleUiService.ShowEnterKey();
		}

		private void EnterReceivedKey(object sender, EventArgs e)
		{
			// Same unsubscription as in `KeyEnter`. Here the key already fetched by the service is
			// handed to the UI.
			_autoActivationService.KeyReceived -= OnAutoActivationServiceOnKeyReceived;
			_autoActivationService.KeyReceiveFailed -= OnAutoActivationServiceOnKeyReceiveFailed;

			_analytics.HandleEvent(new KeyActivationSuccessWindowShowEvent());
			_packSaleUiService.ShowReceivedKey(_autoActivationService.Key);
		}

		private void WaitingForKey(object sender, EventArgs e)
		{
			_analytics.HandleEvent(new KeyActivationLoadingWindowShowEvent());
			_packSaleUiService.ShowWaitingKey();
		}

		private void InAppClosed(object sender, EventArgs e)
		{
			// Unsubscribes the detector first, so no new polling starts after the in-app window is
			// gone.
			_inAppSuccessfulPaymentDetector.SuccessfulPaymentDetectedEvent -= OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent;

			// There are three outcomes. First, a key was already received, so the received-key
			// state follows at once. Second, the payment was detected but no key has arrived yet,
			// so the wizard waits. Third, the product is not auto-activated or no payment was
			// detected, so `SuccessfulPaymentNotDetected` is fired.
			if (IsProductWithAutoActivatedKey() && _inAppSuccessfulPaymentDetector.SuccessfulPaymentDetected)
			{
				if (!String.IsNullOrEmpty(_autoActivationService.Key))
				{
					_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.KeyRetrievedSuccessfully);
					return;
				}

				// Callbacks are attached before polling may start, so a quick result is not lost.
				// `KeyReceived` maps to `KeyRetrievedSuccessfully` and `KeyReceiveFailed` maps to
				// `KeyRetrievalFailed`.
				_autoActivationService.KeyReceived += OnAutoActivationServiceOnKeyReceived;
				_autoActivationService.KeyReceiveFailed += OnAutoActivationServiceOnKeyReceiveFailed;

				// Example: the detector already started polling, so only the 20-second stop limit
				// is set. If polling is not running, it is started with the current session id and
				// then given the same limit.
				if (!_autoActivationService.IsRunning)
				{
					_autoActivationService.StartTryingToReceiveKey(_paymentInfo.PaymentSessionId);
					_autoActivationService.StopTryingToReceiveKeyAfter(TimeSpan.FromSeconds(20));
				}
				else
				{
					_autoActivationService.StopTryingToReceiveKeyAfter(TimeSpan.FromSeconds(20));	
				}

				_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.KeyAutoActivationShow);
				return;
			}

			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.SuccessfulPaymentNotDetected);
		}

		private void OnAutoActivationServiceOnKeyReceiveFailed()
		{
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.KeyRetrievalFailed);
		}

		private void OnAutoActivationServiceOnKeyReceived(string key)
		{
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.KeyRetrievedSuccessfully);
		}

		private void ShowOffer(object sender, EventArgs e)
		{
			// Sets the form-source payment parameter before the offer is shown, so any payment
			// started from this offer carries it.
			SetAdditionalParameterToPaymentAnalyticsData();
			SendShowOfferEvent(PackType.MegaPack.ToString());
			_packSaleUiService.ShowOffer();
		}

		private void ShowDiscountOffer(object sender, EventArgs e)
		{
			// When the Giraffe condition does not apply, the discount screen is skipped and
			// `CloseClicked` is fired instead, as if the user closed it.
			if (_giraffeDisplayCondition.IsApplicable())
			{
				SendShowDiscountOfferEvent(PackType.MegaPack.ToString());
				_packSaleUiService.ShowDiscountOffer();
			}
			else
			{
				HandleClose();
			}
		}

		private void EnterKeyTypingClose(object sender, EventArgs e)
		{
			// The closing event is logged only when the last validated key could be accepted.
			if (_keyValidationResult.CanAcceptKey)
			{
				_analytics.HandleEvent(new InsertKeyWindowWithKeyClosedEvent());
			}
		}

		/// <summary>
		/// This public method and the explicit `ICloseHandler` implementation both fire
		/// `CloseClicked`.
		/// </summary>
		public void HandleClose()
		{
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.CloseClicked);
		}

		void IOfferResultHandler.HandleAlreadyHaveKey()
		{
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferAlreadyHaveKeyClicked);
		}

		void IOfferResultHandler.HandlePayWithPayPal(IOffer offer)
		{
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked, offer);
		}

		void IOfferResultHandler.HandlePayWithCard(IOffer offer)
		{
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked, offer);
		}

		/// <summary>
		/// Pay-from-price uses the same FastSpring trigger as paying by card.
		/// </summary>
		void IMegaPackSellingWizard.HandlePayFromPrice(IOffer offer)
		{
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked, offer);
		}

		void ICloseHandler.HandleClose()
		{
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.CloseClicked);
		}

		void IEnterKeyResultHandler.HandleKeyChanged(string key)
		{
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping, key);
		}

		void IEnterKeyResultHandler.HandleEnteredKeyAccept(string key)
		{
			// Picks which analytics event to send by whether the machine reports the key as
			// automatically activated, then fires the accept trigger either way.
			if (_stateMachine.HasKeyBeenActivatedAutomatically())
			{
				_analytics.HandleEvent(new KeyActivationSuccessWindowClickEvent());
			}
			else
			{
				_analytics.HandleEvent(new InsertKeyWindowWithKeyEvent());
			}

			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept, key);
		}

		void IEnterKeyResultHandler.HandleGetKeyLink()
		{
			_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey);
		}

		/// <summary>
		/// A successful reactivation activates the pack and closes the key window directly. No
		/// trigger is fired, so the state machine is not told. A failed reactivation does nothing.
		/// </summary>
		public void HandleReactivateKeyLink(string key)
		{
			if (_reactivateKeyService.TryReactivateKey(key))
			{
				_megaPack.Activate(key);
				_keyActivationStatisticsSender?.SendKeyActivation(key);
				_packSaleUiService.CloseEnterKey();
			}
		}

		public void HandleGetFreeKeyLink(string key)
		{
			// Throws for every key.
			throw new NotSupportedException();
		}

		public void Start()
		{
			// An installed pack opens the installed-key screen with its current license key.
			// Otherwise the offer is shown.
			if (_megaPack.IsInstalled)
			{
				_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyInstalledShow, _megaPack.GetLicense().Key);
			}
			else
			{
				_stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferShow);
			}
		}

		private void SendShowOfferEvent(string packName)
		{
			_analytics.HandleEvent(new ShowPackOfferEvent("Mega Pack", false, _purchaseFormSource.ToAnalyticsString()));
		}

		private void SendShowDiscountOfferEvent(string packName)
		{
			// Sends three events for the discount offer: the generic show event under the Giraffe
			// name, the Giraffe form event with the wizard id, and the discount sender's event
			// with a null second argument.
			_analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Mega Pack", false, _purchaseFormSource.ToAnalyticsString()));
			_analytics.HandleEvent(new GiraffeGoldPackShowFormEvent(_wizardSessionId));
			_discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName, null);
		}

		private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount, Guid paymentSessionId)
		{
			// Only the one-year and unlimited offer types get a per-type click event. Any other
			// type goes straight to the generic events below.
			switch (offerAcceptedEventArgs.Offer.Type)
			{
				case OfferType.MegaPack_1_Year_With_Updates:
					_analytics.HandleEvent(new MegaPackPayPalOneYearClickEvent(_wizardSessionId));
					break;
				case OfferType.MegaPack_Unlimited_Updates:
					_analytics.HandleEvent(new MegaPackPayPalUnlimitedClickEvent(_wizardSessionId));
					break;
			}

			// The pack name sent depends only on whether the click came from the discount offer.
			var packName = fromDiscount ? "Giraffe Mega Pack" : "Mega Pack";

			_analytics.HandleEvent(new ClickPaymentButtonEvent(packName, "PP", offerAcceptedEventArgs.Offer.Type.ToString(), paymentSessionId, _purchaseFormSource.ToAnalyticsString()));
			_offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", _purchaseFormSource.ToAnalyticsString());
		}

		private void SendAnalyticsOnPaddleButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount, Guid paymentSessionId)
		{
			// Mirrors the PayPal analytics, using the Paddle event classes, the "PD" code and
			// "paddle".
			switch (offerAcceptedEventArgs.Offer.Type)
			{
				case OfferType.MegaPack_1_Year_With_Updates:
					_analytics.HandleEvent(new MegaPackPaddleOneYearClickEvent(_wizardSessionId));
					break;
				case OfferType.MegaPack_Unlimited_Updates:
					_analytics.HandleEvent(new MegaPackPaddleUnlimitedClickEvent(_wizardSessionId));
					break;
			}

			var packName = fromDiscount ? "Giraffe Mega Pack" : "Mega Pack";

			_analytics.HandleEvent(new ClickPaymentButtonEvent(packName, "PD", offerAcceptedEventArgs.Offer.Type.ToString(), paymentSessionId, _purchaseFormSource.ToAnalyticsString()));
			_offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paddle", _purchaseFormSource.ToAnalyticsString());
		}

		private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount, Guid paymentSessionId)
		{
			// Mirrors the PayPal analytics, using the FastSpring event classes, the "FS" code and
			// "fastspring".
			switch (offerAcceptedEventArgs.Offer.Type)
			{
				case OfferType.MegaPack_1_Year_With_Updates:
					_analytics.HandleEvent(new MegaPackFastSpringOneYearClickEvent(_wizardSessionId));
					break;
				case OfferType.MegaPack_Unlimited_Updates:
					_analytics.HandleEvent(new MegaPackFastSpringUnlimitedClickEvent(_wizardSessionId));
					break;
			}

			var packName = fromDiscount ? "Giraffe Mega Pack" : "Mega Pack";

			_analytics.HandleEvent(new ClickPaymentButtonEvent(packName, "FS", offerAcceptedEventArgs.Offer.Type.ToString(), paymentSessionId, _purchaseFormSource.ToAnalyticsString()));
			_offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring", _purchaseFormSource.ToAnalyticsString());
		}

		private void SetAdditionalParameterToPaymentAnalyticsData()
		{
			// Runs on every offer show and sets the same key each time with the purchase form
			// source string.
			_paymentParametersBuilder.SetAdditionalParameter("fvc_mega_pack_from", _purchaseFormSource.ToAnalyticsString());
		}
	}
}
