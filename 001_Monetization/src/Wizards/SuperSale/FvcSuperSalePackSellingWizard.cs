/*
 * Runs the purchase and key-entry flow for one pack. UI callbacks become state-machine triggers,
 * and the machine's events call back into private handlers that take payments, update the UI, send
 * analytics and activate the pack. The constructor registers this object with the UI service and
 * subscribes to the machine before Start is ever called. Start either shows the key of an already
 * installed pack or goes straight to card payment for the injected offer.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.SuperSale;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.Services.SuperSale;

namespace Monetization.Wizards.SuperSale
{
    /// <summary>
    /// One instance serves as the offer, close and key-entry handler, so every UI callback for this
    /// flow lands here; State and PackSaleUiService give read-only access to the internal machine
    /// and UI service.
    /// </summary>
    public class FvcSuperSalePackSellingWizard : IFvcSuperSalePackSellingWizard,
        IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, ISuperSalePackSellingWizardSpy
    {
        private readonly IFvcSuperSalePackStateMachine _fvcSuperSalePackStateMachine;
        private readonly IPack _superSalePack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IFvcSuperSalePackUiService _packSaleUiService;
        /// <summary>
        /// Chosen over _fastSpringPaymentSystem whenever _inAppCompatibilityChecker reports
        /// compatibility; each payment attempt reaches exactly one of the two.
        /// </summary>
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        /// <summary>
        /// Optional: every use is guarded by a null check, so activation still works when it is
        /// absent.
        /// </summary>
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Also optional, reached only through a null-conditional call; most other dependencies are
        /// dereferenced without checks.
        /// </summary>
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        /// <summary>
        /// The offer paid for when Start finds the pack not installed; HandlePayWithCard can pass a
        /// different offer into the same trigger.
        /// </summary>
        private readonly IOffer _offer;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;

        public FvcSuperSalePackSellingWizard(IPack superSalePack, ILicenseChecker licenseChecker,
            IFvcSuperSalePackStateMachine fvcSuperSalePackStateMachine, IFvcSuperSalePackUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics,
            IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService, 
            IWebPaymentAnalyticsSender paymentAnalyticsSender, IOffer offer)
        {
            _fvcSuperSalePackStateMachine = fvcSuperSalePackStateMachine;
            _superSalePack = superSalePack;
            _licenseChecker = licenseChecker;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _paymentAnalyticsSender = paymentAnalyticsSender;
            _offer = offer;

            // Passes this object for both handler arguments, so the view models report user
            // actions back here.
            _packSaleUiService.InitializeViewModels(this, this);
            // The machine decides which event fires; the handlers below only carry out the side
            // effects for that event.
            _fvcSuperSalePackStateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _fvcSuperSalePackStateMachine.EnterKeyShow += KeyEnter;
            _fvcSuperSalePackStateMachine.EnterKeyTyping += KeyEnterTyping;
            _fvcSuperSalePackStateMachine.EnterKeyAccept += KeyEnterAccept;
            _fvcSuperSalePackStateMachine.SuccessDialog += ShowSuccessDialog;
            _fvcSuperSalePackStateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // Re-raises the machine's completion as this wizard's Completed; the null check skips
            // the call when nobody has subscribed.
            _fvcSuperSalePackStateMachine.Completed += () =>
            {
                if (Completed != null) Completed();
            };
        }

        public FvcSuperSalePackSellingState State
        {
            get { return _fvcSuperSalePackStateMachine.CurrentState; }
        }

        public ISuperSalePackUiServiceSpy PackSaleUiService
        {
            // Direct cast: throws InvalidCastException if the injected UI service does not also
            // implement ISuperSalePackUiServiceSpy.
            get { return (ISuperSalePackUiServiceSpy)_packSaleUiService; }
        }

        public event Action Completed;

        public void Start()
        {
            // An installed pack skips selling entirely; the current license key is passed as the
            // trigger argument.
            if (_superSalePack.IsInstalled)
            {
                _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.EnterKeyInstalledShow,
                    _superSalePack.GetLicense().Key);
                return;
            }

            // Not installed: fires the same card-payment trigger HandlePayWithCard uses, so Start
            // requests no separate offer screen.
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked, _offer);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            SendAnalyticsOnPayWithCardButtonClicked(offerAcceptedEventArgs);

            // A new Guid per attempt gives repeated clicks distinct session ids; the same id goes
            // to the analytics sender and, inside PaymentInfo, to the payment system.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            // Fired only after Pay returns; if Pay throws, UrlOpened is never fired.
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.UrlOpened);
        }

        private void SendAnalyticsOnPayWithCardButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            _analytics.HandleEvent(new SuperSalePaymentButtonClickEvent("card"));
            // Each click records two events: a sale-specific one with method "card", and a generic
            // one with the pack label, "FS" and the offer type name.
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString()));
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult validationResult = null;
            // validationResult is read right after this call, so the check must run synchronously
            // inside it; the result goes to the reactivation service first, then to the UI.
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(
                () => validationResult = _licenseChecker.CheckKey(e.Key, true));
            _reactivateKeyService.HandleKeyValidationResult(validationResult);
            _packSaleUiService.ApplyKeyValidationResult(validationResult);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // Order: activate, send statistics, fire the success-dialog trigger, then close the
            // key window; an exception from Activate stops all later steps.
            _superSalePack.Activate(e.Key);
            if (_keyActivationStatisticsSender != null)
                _keyActivationStatisticsSender.SendKeyActivation(e.Key);
            
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.SuccessDialogShow);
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
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            // PayPal is not offered in this wizard; every call throws.
            throw new NotSupportedException();
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.EnterKeyAccept, key);
        }

        /// <summary>
        /// Does nothing; here EnterKeyGetKey is fired only from HandleGetFreeKeyLink, together with
        /// the key.
        /// </summary>
        public void HandleGetKeyLink()
        {
        }

        public void HandleReactivateKeyLink(string key)
        {
            // Bypasses the state machine: on success the pack is activated and the key window
            // closed directly, with no success-dialog trigger; on failure nothing happens here.
            bool isReactivated = _reactivateKeyService.TryReactivateKey(key);
            if (isReactivated)
            {
                _superSalePack.Activate(key);
                if (_keyActivationStatisticsSender != null)
                    _keyActivationStatisticsSender.SendKeyActivation(key);
                
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.EnterKeyGetKey, key);
        }
    }
}
