/*
 * Sells a single offer in one step: Start opens checkout at once through one of two payment
 * systems, logs the pay choice, then opens an enter-key window whose results come back to this
 * object. The enter-key UI is given this object as its result handler, so key typing, accept,
 * cancel and reactivate all arrive in the Handle methods here. Accepting a key or reactivating one
 * activates the pack, reports the activation and closes the window. Accept, cancel and a
 * successful reactivate each raise Completed; a failed reactivate leaves the window open and
 * raises nothing.
 */
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;

namespace Monetization.Wizards {
    /// <summary>
    /// Implements both the wizard contract and the already-have-key result handler, so one instance
    /// drives checkout and also receives the enter-key window's results.
    /// </summary>
    public class OneClickToCheckoutSellingWizard : IOneClickToCheckoutSellingWizard, IAlreadyHaveKeyResultHandler {
        private readonly IPack _pack;
        private readonly IOffer _offer;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IAlreadyHaveKeyUiService _alreadyHaveKeyUiService;
        private readonly IAlreadyHaveKeyTextProvider _alreadyHaveKeyTextProvider;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly Common.DravotoDialogs.INotifyDialogShower _notifyDialogShower;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;

        public OneClickToCheckoutSellingWizard(IPack pack, IOffer offer, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem, ICompatibilityChecker inAppCompatibilityChecker, IAlreadyHaveKeyUiService alreadyHaveKeyUiService, IAlreadyHaveKeyTextProvider alreadyHaveKeyTextProvider, ILicenseChecker licenseChecker, IReactivateKeyService reactivateKeyService, IKeyActivationStatisticsSender keyActivationStatisticsSender, Common.DravotoDialogs.INotifyDialogShower notifyDialogShower, IOfferAnalyticsSender offerAnalyticsSender) {
            _pack = pack;
            _offer = offer;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _alreadyHaveKeyUiService = alreadyHaveKeyUiService;
            _alreadyHaveKeyTextProvider = alreadyHaveKeyTextProvider;
            _licenseChecker = licenseChecker;
            _reactivateKeyService = reactivateKeyService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _notifyDialogShower = notifyDialogShower;
            _offerAnalyticsSender = offerAnalyticsSender;
        }

        public void Start() {
            // One payment id is made per Start call and used by whichever payment system is chosen
            // below.
            PaymentInfo fastspringPaymentInfo = new PaymentInfo(System.Guid.NewGuid(), _offer);

            // The in-app payment system is used only when the compatibility checker reports
            // compatible; otherwise the other system gets the same payment info.
            if (_inAppCompatibilityChecker.IsCompatible()) {
                _inAppFastSpringPaymentSystem.Pay(fastspringPaymentInfo);
            } else {
                _fastSpringPaymentSystem.Pay(fastspringPaymentInfo);
            }

            // The method is reported as "fastspring" whichever of the two systems ran.
            _offerAnalyticsSender.SendPaySelectedEvent(_offer, "fastspring", null);

            // The view model is given this handler before ShowEnterKey, so the window's results
            // reach the Handle methods here.
            _alreadyHaveKeyUiService.InitializeViewModel(_alreadyHaveKeyTextProvider, this);
            _alreadyHaveKeyUiService.ShowEnterKey();
        }

        public void HandleKeyChanged(string key) {
            // Every key change is checked with the second argument true; the result goes first to
            // the reactivate service, then to the UI.
            KeyValidationResult validationResult = _licenseChecker.CheckKey(key, true);

            _reactivateKeyService.HandleKeyValidationResult(validationResult);
            _alreadyHaveKeyUiService.ApplyKeyValidationResult(validationResult);
        }

        public void HandleEnteredKeyAccept(string key) {
            _pack.Activate(key);
            _keyActivationStatisticsSender.SendKeyActivation(key);

            _alreadyHaveKeyUiService.CloseEnterKey();
            // Unlike the reactivate path, accepting a key also shows the notify dialog before
            // Completed is raised.
            _notifyDialogShower.Show();

            OnCompleted();
        }

        public void HandleCancel() {
            OnCompleted();
        }

        public void HandleReactivateKey(string key) {
            // When reactivation fails nothing else happens: the window stays open and Completed is
            // not raised.
            if (_reactivateKeyService.TryReactivateKey(key)) {
                _pack.Activate(key);
                _keyActivationStatisticsSender.SendKeyActivation(key);
                _alreadyHaveKeyUiService.CloseEnterKey();

                OnCompleted();
            }
        }

        public event System.Action Completed;

        /// <summary>
        /// Raises Completed only if something has subscribed; virtual so a subclass can change what
        /// completion does.
        /// </summary>
        protected virtual void OnCompleted() {
            Completed?.Invoke();
        }
    }
}
