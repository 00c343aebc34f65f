/*
 * Runs the selling flow for a pack with a regular offer, an optional discount offer, PayPal and
 * card payment, and key entry. User actions arrive through the handler interfaces and mostly
 * become state-machine triggers. The machine's events call back into private handlers that show
 * UI, send analytics and start payments. Payment analytics read the current State to tell the
 * discount path from the regular one, so they must run before UrlOpened moves the machine on.
 * Start shows the installed key for an installed pack and otherwise asks the machine to show the
 * offer.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Features;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.SuperSpeedWithFastSpring;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using IExecutor = Common.Tools.IExecutor;

namespace Monetization.Wizards.SuperSpeed
{
    public class SuperSpeedPackSellingWizard : ISuperSpeedPackSellingWizard,
        IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
    {
        private readonly IPack _superSpeedPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly ISuperSpeedPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastspringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Decides whether the discount offer appears at all; when it is not applicable, the
        /// discount step closes the wizard instead.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        /// <summary>
        /// Reports the regular offer, while _discountOfferAnalyticsSender reports the discount
        /// offer; which one a PayPal click reaches depends on State at that moment.
        /// </summary>
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        public event Action Completed;

        public IPackSaleUiServiceSpy PackSaleUiService
        {
            // Direct cast: throws InvalidCastException if the injected UI service does not also
            // implement IPackSaleUiServiceSpy.
            get { return (IPackSaleUiServiceSpy)_packSaleUiService; }
        }

        public SuperSpeedPackSellingWizard(IPack superSpeedPack, ILicenseChecker licenseChecker,
            ISuperSpeedPackStateMachine stateMachine,
            IPackSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics, IPaymentSystem payPalPaymentSystem, IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition, IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            ICompatibilityChecker inAppCompatibilityChecker, IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastspringPaymentSystem)
        {
            _superSpeedPack = superSpeedPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastspringPaymentSystem = inAppFastspringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;

            // Registers this object as both handler arguments before subscribing the handlers
            // below to the machine's events.
            _packSaleUiService.InitializeViewModels(this, this);
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // Re-raises the machine's completion as this wizard's Completed; the null check skips
            // the call when there are no subscribers.
            _stateMachine.Completed += () =>
            {
                if (Completed != null) Completed();
            };
        }

        public SuperSpeedPackSellingState State
        {
            get { return _stateMachine.CurrentState; }
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            // The offer sender receives the PackType.PROSpeed enum name, while the generic event
            // in SendShowOfferEvent uses a fixed display label.
            SendShowOfferEvent(PackType.PROSpeed.ToString());
            _packSaleUiService.ShowOffer();
        }

        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            // If applicable, the discount offer is recorded and shown. Otherwise HandleClose fires
            // CloseClicked, so the discount step ends the flow as if the user had closed it.
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.PROSpeed.ToString());
                _packSaleUiService.ShowDiscountOffer();
                return;
            }

            HandleClose();
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Unlike the card path, PayPal payment starts before the analytics are sent. Both
            // still happen before UrlOpened, because the analytics branch on State.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            // Fired last so that State still names the PayPal opening state while
            // SendAnalyticsOnPaypalButtonClicked runs.
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.UrlOpened);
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

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Analytics come first, while State can still tell the discount card path from the
            // regular one.
            SendAnalyticsOnPayWithCardButtonClicked(offerAcceptedEventArgs);

            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // Picks the in-app payment system when compatible, the regular one otherwise; both
            // receive the same freshly generated session id.
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastspringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.UrlOpened);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // Order: activate, send statistics, fire the success-dialog trigger, then close the
            // key window; an exception from Activate stops all later steps.
            _superSpeedPack.Activate(e.Key);
            if (_keyActivationStatisticsSender != null)
                _keyActivationStatisticsSender.SendKeyActivation(e.Key);
            
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.SuccessDialogShow);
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
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyAccept, key);
        }

        /// <summary>
        /// Fires EnterKeyGetKey without a key; in this wizard HandleGetFreeKeyLink throws instead.
        /// </summary>
        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey);
        }

        public void HandleReactivateKeyLink(string key)
        {
            // Bypasses the state machine: on success the pack is activated and the key window
            // closed directly, with no success-dialog trigger; on failure nothing happens here.
            bool isReactivated = _reactivateKeyService.TryReactivateKey(key);
            if (isReactivated)
            {
                _superSpeedPack.Activate(key);
                if (_keyActivationStatisticsSender != null)
                    _keyActivationStatisticsSender.SendKeyActivation(key);
                
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        public void Start()
        {
            // An installed pack skips selling; the current license key becomes the trigger
            // argument.
            if (_superSpeedPack.IsInstalled)
            {
                _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyInstalledShow,
                    _superSpeedPack.GetLicense().Key);
                return;
            }

            // Not installed: the flow starts at the regular offer, and the discount offer can only
            // follow from the machine's own transitions.
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferShow);
        }

        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Super Speed", false));
            _offerAnalyticsSender.SendShowOfferEvent(packName);
        }

        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Super Speed", false));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Example: in OpenPayPalUrlFromDiscount this sends a click event labelled "Giraffe
            // Super Speed" with "PP" and the offer type, plus a discount pay-selected event. In
            // OpenPayPalUrl it sends the "Super Speed" label and a regular pay-selected event. In
            // any other state only the "Super Speed" click event is sent.
            var analyticsEvent = State == SuperSpeedPackSellingState.OpenPayPalUrlFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Super Speed", "PP",
                    offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Super Speed", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(analyticsEvent);

            if (State == SuperSpeedPackSellingState.OpenPayPalUrlFromDiscount)
            {
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal");
            }

            if (State == SuperSpeedPackSellingState.OpenPayPalUrl)
            {
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal");
            }
        }

        private void SendAnalyticsOnPayWithCardButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Card clicks only separate OpenFastSpringUrlFromDiscount from every other state, and
            // send no pay-selected event to either offer sender.
            var analyticsEvent = State == SuperSpeedPackSellingState.OpenFastSpringUrlFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Super Speed", "FS", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Super Speed", "FS", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(analyticsEvent);
        }
    }
}
