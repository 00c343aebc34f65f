/*
 * Runs a web pack sale through a state machine. The public Handle methods, called by the UI, only
 * fire triggers, passing offers or keys as trigger parameters. The state machine raises events
 * wired in the constructor to private handlers, which show forms, start PayPal or card payments,
 * validate and activate keys, and send analytics. Its Completed event is forwarded as the wizard's
 * own. Key reactivation is the only path that acts without going through the state machine.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Features;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.WebWithFastSpring;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;

namespace Monetization.Wizards.Web {
    /// <summary>
    /// Implements several handler interfaces so the same instance can be handed to the UI service
    /// for every form's results.
    /// </summary>
    public class WebPackSellingWizard : IWebPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy {
        /// <summary>
        /// Made once per wizard instance and attached to the web pack analytics events, so events
        /// from one run share the same id.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();
        private readonly IPack _webPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IWebPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        /// <summary>
        /// Casts the injected UI service to the spy interface; an InvalidCastException is thrown if
        /// that service does not implement it.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy) _packSaleUiService;

        public WebPackSellingWizard(IPack webPack, ILicenseChecker licenseChecker, IWebPackStateMachine stateMachine,
            IPackSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics, IPaymentSystem payPalPaymentSystem, IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition, IOfferAnalyticsSender offerAnalyticsSender, IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            ICompatibilityChecker inAppCompatibilityChecker, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem) {
            _webPack = webPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;

            // The UI gets this object as both of its handlers before any form is shown.
            _packSaleUiService.InitializeViewModels(this, this);

            // Each state machine event maps to one private handler below; those handlers run only
            // through these subscriptions.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The lambda reads the wizard's Completed at the moment the machine completes, so
            // subscribers added after construction are still notified.
            _stateMachine.Completed += () => { Completed?.Invoke(); };
        }

        public WebPackSellingState State => _stateMachine.CurrentState;

        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {
            // Each PayPal click gets a new payment id.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            // Analytics run before UrlOpened is fired, so the State they check is the one the
            // machine had when this handler was raised.
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            _stateMachine.Fire(WebPackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {
            // The card path sends analytics first and then pays, the reverse of the PayPal path.
            SendAnalyticsOnPayWithCardButtonClicked(offerAcceptedEventArgs);

            PaymentInfo fastspringPaymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // The in-app payment system is used only when the compatibility checker reports
            // compatible; both systems receive the same payment info.
            if (_inAppCompatibilityChecker.IsCompatible()) {
                _inAppFastSpringPaymentSystem.Pay(fastspringPaymentInfo);
            } else {
                _fastSpringPaymentSystem.Pay(fastspringPaymentInfo);
            }

            _stateMachine.Fire(WebPackStateMachineTrigger.UrlOpened);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e) {
            KeyValidationResult keyValidationResult = null;

            // Validation runs inside the UI's disabled key-enter context; the captured local is
            // read right after, so this relies on the action running before
            // ExecuteInDisabledKeyEnterContext returns.
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
                keyValidationResult = _licenseChecker.CheckKey(e.Key, true));

            // The reactivate service sees the result before the UI applies it, as in the one-click
            // wizard.
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e) {
            _webPack.Activate(e.Key);

            // The null-conditional call skips reporting when no statistics sender was supplied.
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);

            // SuccessDialogShow is fired before the enter-key window is closed.
            _stateMachine.Fire(WebPackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e) {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e) {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        private void KeyEnter(object sender, EventArgs e) {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void ShowOffer(object sender, EventArgs eventArgs) {
            SendShowOfferEvent(PackType.WebPack.ToString());
            _packSaleUiService.ShowOffer();
        }

        private void ShowDiscountOffer(object sender, EventArgs eventArgs) {
            // When the discount display condition does not apply, the discount form is skipped and
            // handled exactly like a close click.
            if (_giraffeDisplayCondition.IsApplicable()) {
                SendShowDiscountOfferEvent(PackType.WebPack.ToString());
                _packSaleUiService.ShowDiscountOffer();
            }
            else {
                HandleClose();
            }
        }

        /// <summary>
        /// The Handle methods below only translate UI actions into triggers; what each trigger does
        /// depends on the state machine's current state.
        /// </summary>
        public void HandleClose() {
            _stateMachine.Fire(WebPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey() {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer) {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer) {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key) {
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key) {
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink() {
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyGetKey);
        }

        public void HandleReactivateKeyLink(string key) {
            // Reactivation bypasses the state machine: on success the pack is activated and the
            // window closed directly, with no trigger fired and no success dialog shown.
            if (_reactivateKeyService.TryReactivateKey(key)) {
                _webPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void Start() {
            // The offer form appears only through the OfferShow event handled by ShowOffer.
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferShow);
        }

        public void ShowEnterKeyInstalled() {
            // The current license's key is passed as the trigger parameter.
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyInstalledShow, _webPack.GetLicense().Key);
        }

        public void HandleGetFreeKeyLink(string key) {
            // This wizard has no free key path; the call always throws.
            throw new NotSupportedException();
        }

        public event Action Completed;

        /// <summary>
        /// Each offer show is reported three ways: a session-tagged event, a generic pack offer
        /// event and the offer analytics sender.
        /// </summary>
        private void SendShowOfferEvent(string packName) {
            _analytics.HandleEvent(new WebPackShowOfferEvent(_wizardSessionId));
            _analytics.HandleEvent(new ShowPackOfferEvent("Web Pack", false, null));
            _offerAnalyticsSender.SendShowOfferEvent(packName, null);
        }

        private void SendShowDiscountOfferEvent(string packName) {
            _analytics.HandleEvent(new GiraffeWebPackShowFormEvent(_wizardSessionId));
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Web Pack", false, null));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName, null);
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs) {
            // Only OpenPayPalUrlFromDiscount counts as the discount case; it picks both the
            // Giraffe events and the "Giraffe Web Pack" name below.
            if (State == WebPackSellingState.OpenPayPalUrlFromDiscount) {
                _analytics.HandleEvent(new GiraffeWebPackPayPalClickEvent(_wizardSessionId, offerAcceptedEventArgs.Offer.Type.ToString()));
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }
            else {
                _analytics.HandleEvent(new WebPackPayPalClickEvent(_wizardSessionId, offerAcceptedEventArgs.Offer.Type.ToString()));
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }

            var payPalClickEvent = State == WebPackSellingState.OpenPayPalUrlFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Web Pack",
                    "PP", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Web Pack",
                    "PP", offerAcceptedEventArgs.Offer.Type.ToString());

            _analytics.HandleEvent(payPalClickEvent);
        }

        private void SendAnalyticsOnPayWithCardButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs) {
            // The cart show event is sent on every card click, naming the offer's product.
            _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));

            // Only OpenFastSpringUrlFromDiscount counts as the discount case for card clicks.
            var payWithCardClickEvent = State == WebPackSellingState.OpenFastSpringUrlFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Web Pack",
                    "Stripe", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Web Pack",
                    "Stripe", offerAcceptedEventArgs.Offer.Type.ToString());

            _analytics.HandleEvent(payWithCardClickEvent);
        }
    }
}
