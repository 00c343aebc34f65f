/*
 * Runs one exit offer sale by reacting to events from a sale state machine and turning UI
 * callbacks into triggers fired back at it. Payment clicks become triggers, and the machine's
 * opening events, which carry the offer, build a new PaymentInfo and send it to PayPal or to a
 * card system. When an in-app checkout closes, the session id of that PaymentInfo is used to wait
 * for a key, and key entry ends in pack activation. Two pieces of state pass between handlers:
 * _paymentInfo, from checkout opening to InAppClosed, and the purchase source tag on the payment
 * parameters builder, from ShowOffer to the end of the run. The constructor does all wiring, so
 * Start only fires the first trigger.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.ExitOffer;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;

namespace Monetization.Wizards.ExitOffer
{
    /// <summary>
    /// Drives one exit offer sale. The state machine raises the events handled below, and UI
    /// callbacks come back through the Handle* methods as triggers. Every run ends with Completed,
    /// after OfferAccepted when the machine completes and after OfferDeclined when it is declined.
    /// </summary>
    public class FvcPackThroughExitOfferSellingWizard : IPackThroughExitOfferSellingWizard, IOfferResultHandler,
        ICloseHandler, IEnterKeyResultHandler, IPackThroughExitOfferSellingWizardSpy
    {
        /// <summary>
        /// Payment parameter key that records where the purchase started. ShowOffer sets it and the
        /// end of the run removes it, because the builder is shared with the other wizards.
        /// </summary>
        private const string FvcMegaPackFromString = "fvc_mega_pack_from";
        private readonly IPack _pack;
        private readonly IAnalytics _analytics;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IExitOfferSaleStateMachine _stateMachine;
        private readonly IExitOfferSaleUiService _packSaleUiService;
        /// <summary>
        /// May be null; activation then skips sending statistics.
        /// </summary>
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        /// <summary>
        /// May be null; UrlFastspringOpening then falls back to in-app Paddle when the
        /// compatibility check passes.
        /// </summary>
        private readonly IPaymentSystem _inAppFastspringPaymentSystem;
        private readonly IPaymentSystem _paddlePaymentSystem;
        private readonly IPaymentSystem _inAppPaddlePaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;
        private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;
        private readonly IInAppSuccessfulPaymentDetector _inAppSuccessfulPaymentDetector;
        private readonly IAutoActivationService _autoActivationService;

        /// <summary>
        /// Replaced by each checkout opening; InAppClosed reads its session id, so a checkout must
        /// have opened before a key search can start.
        /// </summary>
        private PaymentInfo _paymentInfo;

        public FvcPackThroughExitOfferSellingWizard(IPack pack,
                                                    IAnalytics analytics,
                                                    ILicenseChecker licenseChecker,
                                                    IExitOfferSaleStateMachine stateMachine,
                                                    IExitOfferSaleUiService packSaleUiService,
                                                    IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                                    IPaymentSystem payPalPaymentSystem,
                                                    IPaymentSystem inAppFastspringPaymentSystem,
                                                    IPaymentSystem paddlePaymentSystem,
                                                    IPaymentSystem inAppPaddlePaymentSystem,
                                                    ICompatibilityChecker inAppCompatibilityChecker,
                                                    IReactivateKeyService reactivateKeyService,
                                                    IExitOfferEventsFactory exitOfferEventsFactory,
                                                    IExtendablePaymentParametersBuilder paymentParametersBuilder,
                                                    IInAppSuccessfulPaymentDetector inAppSuccessfulPaymentDetector,
                                                    IAutoActivationService autoActivationService)
        {
            _pack = pack;
            _analytics = analytics;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _inAppFastspringPaymentSystem = inAppFastspringPaymentSystem;
            _paddlePaymentSystem = paddlePaymentSystem;
            _inAppPaddlePaymentSystem = inAppPaddlePaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _exitOfferEventsFactory = exitOfferEventsFactory;
            _paymentParametersBuilder = paymentParametersBuilder;
            _inAppSuccessfulPaymentDetector = inAppSuccessfulPaymentDetector;
            _autoActivationService = autoActivationService;
            // The view models get their handlers before any state-machine event can show them.
            _packSaleUiService.InitializeViewModels(this, this);

            // These subscriptions are never removed, so the state machine keeps this wizard
            // reachable for as long as the machine lives.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.InAppClosed += InAppClosed;
            _stateMachine.WaitingForKeyShow += WaitingForKey;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.EnterReceivedKeyShow += EnterReceivedKey;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            _stateMachine.Completed += () =>
            {
                OfferAccepted?.Invoke();
                Complete();
            };
            _stateMachine.OfferDeclined += () =>
            {
                OfferDeclined?.Invoke();
                Complete();
            };
        }

        public event Action Completed;
        public event Action OfferDeclined;
        public event Action OfferAccepted;

        /// <summary>
        /// Casts on every read and throws InvalidCastException if the UI service does not also
        /// implement the spy interface.
        /// </summary>
        public IExitOfferSaleUiServiceSpy PackSaleUiService => (IExitOfferSaleUiServiceSpy)_packSaleUiService;

        /// <summary>
        /// Completed is raised to listeners before the source tag is cleared, as in the Gold wizard.
        /// </summary>
        private void Complete()
        {
            Completed?.Invoke();
            // The check means no removal is attempted when no tag was set, as when ShowOffer never
            // ran in this run.
            if (_paymentParametersBuilder.IsExistsAdditionalParameter(FvcMegaPackFromString))
            {
                _paymentParametersBuilder.RemoveAdditionalParameter(FvcMegaPackFromString);
            }
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            // Set before the show event and the UI, so the tag is in place before the offer can be
            // clicked.
            _paymentParametersBuilder.SetAdditionalParameter(FvcMegaPackFromString, MegaPackPurchaseFormSource.FromExit.ToAnalyticsString());
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateShowOfferEvent());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// Each checkout attempt gets a new payment session id, which the click event carries too.
        /// </summary>
        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Paying twice from the same offer gives two sessions, and the later one replaces
            // _paymentInfo.
            _paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(_paymentInfo);
            // Unlike the card path, the click is logged after Pay returns, and UrlOpened is fired
            // without checking whether the checkout opened.
            _analytics.HandleEvent(_exitOfferEventsFactory.CreatePaymentButtonClickEvent("PP", _paymentInfo.PaymentSessionId));
            _stateMachine.Fire(ExitOfferStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// The card is paid in the app when the compatibility check passes, through in-app
        /// FastSpring or, when none is passed in, in-app Paddle; otherwise Paddle opens outside.
        /// Only a checkout that reports it could not open returns to the offer.
        /// </summary>
        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            _paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            // Example: compatible with in-app FastSpring present gives in-app FastSpring, logged
            // as FS; compatible with it null gives in-app Paddle, logged as PD; not compatible
            // gives the Paddle system, also logged as PD.
            var paymentSystem = _inAppCompatibilityChecker.IsCompatible()
                ? _inAppFastspringPaymentSystem ?? _inAppPaddlePaymentSystem
                : _paddlePaymentSystem;
            var paymentSystemName = paymentSystem == _inAppFastspringPaymentSystem ? "FS" : "PD";
            _analytics.HandleEvent(_exitOfferEventsFactory.CreatePaymentButtonClickEvent(paymentSystemName, _paymentInfo.PaymentSessionId));

            // Starts true, so a payment system without a result counts as opened; only an
            // IPaymentSystemWithResult can report false.
            var opened = true;
            var paymentSystemWithResult = paymentSystem as IPaymentSystemWithResult;
            if (paymentSystemWithResult != null)
            {
                paymentSystemWithResult.Pay(_paymentInfo, out opened);
            }
            else
            {
                paymentSystem.Pay(_paymentInfo);
            }

            _stateMachine.Fire(opened ? ExitOfferStateMachineTrigger.UrlOpened : ExitOfferStateMachineTrigger.OfferShow);
        }

        /// <summary>
        /// Once the checkout is closed: a key already received is shown at once; a detected
        /// payment waits up to 20 seconds for the key; no detected payment goes to key entry.
        /// </summary>
        private void InAppClosed(object sender, EventArgs e)
        {
            // Checked first: with no detected payment no key is looked for, even if the auto
            // activation service already holds one.
            if (!_inAppSuccessfulPaymentDetector.SuccessfulPaymentDetected)
            {
                _stateMachine.Fire(ExitOfferStateMachineTrigger.SuccessfulPaymentNotDetected);
                return;
            }

            // A key already held by the service skips the wait and the handler subscriptions
            // entirely.
            if (!String.IsNullOrEmpty(_autoActivationService.Key))
            {
                _stateMachine.Fire(ExitOfferStateMachineTrigger.KeyRetrievedSuccessfully);
                return;
            }

            // Handlers are attached before the service is started, so a key that arrives at once
            // is not missed; KeyEnter and EnterReceivedKey take them off again.
            _autoActivationService.KeyReceived += OnAutoActivationServiceOnKeyReceived;
            _autoActivationService.KeyReceiveFailed += OnAutoActivationServiceOnKeyReceiveFailed;
            // A search that is already running is not restarted and keeps the session id it began
            // with; the start event is logged only when a new search begins.
            if (!_autoActivationService.IsRunning)
            {
                _analytics.HandleEvent(new KeyActivationProcessStartedEvent());
                _autoActivationService.StartTryingToReceiveKey(_paymentInfo.PaymentSessionId);
            }
            // The stop deadline is set on every call, including for a search that was already
            // running.
            _autoActivationService.StopTryingToReceiveKeyAfter(TimeSpan.FromSeconds(20));
            _stateMachine.Fire(ExitOfferStateMachineTrigger.KeyAutoActivationShow);
        }

        /// <summary>
        /// The key argument is ignored; EnterReceivedKey reads the key back from the service.
        /// </summary>
        private void OnAutoActivationServiceOnKeyReceived(string key)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.KeyRetrievedSuccessfully);
        }

        private void OnAutoActivationServiceOnKeyReceiveFailed()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.KeyRetrievalFailed);
        }

        private void WaitingForKey(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new KeyActivationLoadingWindowShowEvent());
            _packSaleUiService.ShowWaitingKey();
        }

        /// <summary>
        /// Leaving the waiting screen detaches the auto-activation handlers, so a late key or
        /// failure fires no trigger.
        /// </summary>
        private void KeyEnter(object sender, EventArgs e)
        {
            // Removing a handler that was never added does nothing, so this is harmless on every
            // path into key entry.
            _autoActivationService.KeyReceived -= OnAutoActivationServiceOnKeyReceived;
            _autoActivationService.KeyReceiveFailed -= OnAutoActivationServiceOnKeyReceiveFailed;
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void EnterReceivedKey(object sender, EventArgs e)
        {
            // Taken off before the key is shown, so a later report from the service cannot fire a
            // trigger while the user looks at it.
            _autoActivationService.KeyReceived -= OnAutoActivationServiceOnKeyReceived;
            _autoActivationService.KeyReceiveFailed -= OnAutoActivationServiceOnKeyReceiveFailed;
            _analytics.HandleEvent(new KeyActivationSuccessWindowShowEvent());
            // The key comes from the service, not from the event, so it is whatever the service
            // holds at this moment.
            _packSaleUiService.ShowReceivedKey(_autoActivationService.Key);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // Runs on each typed change; the result goes to the reactivation service first, then
            // to the UI.
            var keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // The pack is activated before the success trigger, and key entry closes only after
            // that trigger has been fired.
            _pack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(ExitOfferStateMachineTrigger.SuccessDialogShow);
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

        public void HandleClose()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            // The offer chosen in the panel travels as the trigger argument.
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            // The offer travels with the trigger, as for PayPal; no card system is chosen here.
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            // When bound through ViewModelBindings this is not reached while the key field is
            // disabled.
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyTyping, key);
        }

        /// <summary>
        /// Analytics tell a received key from a typed one; both then fire the same accept trigger.
        /// </summary>
        public void HandleEnteredKeyAccept(string key)
        {
            // The automatic-activation question is asked before the accept trigger, so it reflects
            // the state before acceptance.
            _analytics.HandleEvent(_stateMachine.HasKeyBeenActivatedAutomatically()
                ? (IEvent)new KeyActivationSuccessWindowClickEvent()
                : new InsertKeyWindowWithKeyEvent());
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Reactivation bypasses the state machine: no trigger is fired and no success dialog is
        /// shown.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            // A failed reactivation does nothing here and leaves key entry open.
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _pack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// An already installed pack goes straight to the installed-key screen with its current
        /// license key. Otherwise the exit offer is shown.
        /// </summary>
        public void Start()
        {
            // Nothing else is prepared here; the view models and handlers were wired in the
            // constructor.
            if (_pack.IsInstalled)
            {
                _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyInstalledShow, _pack.GetLicense().Key);
            }
            else
            {
                _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferShow);
            }
        }
    }
}
