/*
 * Runs one session of selling the remove-branding pack. A state machine decides which step comes
 * next, and this class reacts to its events: it shows UI, starts PayPal or FastSpring payments,
 * checks and activates license keys, and sends analytics. Most user actions come back from the UI
 * through the handler methods, which turn them into state machine triggers. The payment handlers
 * and the key accept handler fire the next trigger themselves once their work is done. Start
 * begins the flow, and Completed reports the purchase form source when the machine finishes.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Tools;
using Common.Tools.License;
using Common.Features;
using Monetization.Packs;
using Monetization.Packs.RemoveBranding;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;

namespace Monetization.Wizards.RemoveBranding
{
    /// <summary>
    /// Implements the UI callback interfaces as well as the wizard interface, so one object is both
    /// what callers start and what the pack sale UI reports back to.
    /// </summary>
    public class RemoveBrandingPackSellingWizard : IPackSellingWizardSpy, IRemoveBrandingPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        /// <summary>
        /// One id per wizard instance, put into the show-wizard, purchase-form and discount-form
        /// events so that events from the same session carry the same value.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        private readonly IPack _removeBrandingPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IRemoveBrandingPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly RemoveBrandingPackPurchaseFormSource _purchaseFormSource;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        /// <summary>
        /// Start resets this to false, and SendShowOfferEvent reports it in ShowPackOfferEvent.
        /// </summary>
        private bool _isForcedShow;

        public RemoveBrandingPackSellingWizard(
            IPack removeBrandingPack,
            ILicenseChecker licenseChecker,
            IRemoveBrandingPackStateMachine stateMachine,
            IPackSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IPaymentParametersBuilder paymentParametersBuilder,
            RemoveBrandingPackPurchaseFormSource purchaseFormSource,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            ICompatibilityChecker inAppCompatibilityChecker,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem)
        {
            _removeBrandingPack = removeBrandingPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _paymentParametersBuilder = paymentParametersBuilder;
            _purchaseFormSource = purchaseFormSource;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;

            // Passes the wizard as both handler arguments, so button clicks and key input in the
            // views come back to the Handle* methods below.
            _packSaleUiService.InitializeViewModels(this, this);

            // Subscribing here in the constructor means no state machine event can fire before its
            // handler is attached, as long as nothing fires a trigger before construction ends.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // Forwards the machine's parameterless completion as Completed, adding the purchase
            // form source this wizard was created with.
            _stateMachine.Completed += () => Completed?.Invoke(_purchaseFormSource);
        }

        public event Action<RemoveBrandingPackPurchaseFormSource> Completed;
        public event Action Started;

        #region Implementation of IPackSellingWizardSpy

        public RemoveBrandingPackSellingState State => _stateMachine.CurrentState;
        /// <summary>
        /// Direct cast: if the UI service does not also implement IPackSaleUiServiceSpy, reading
        /// this property throws InvalidCastException.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

        #endregion

        #region State machine events handlers

        private void ShowOffer(object sender, EventArgs e)
        {
            // Analytics go out before the offer is shown, and they also set the sales-pipeline
            // payment parameter that later payments read from the shared builder.
            SendShowOfferEvent(PackType.RemoveBranding.ToString());
            _packSaleUiService.ShowOffer();
        }

        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            // When the discount display condition does not apply, the discount step is skipped by
            // firing the same CloseClicked trigger a user close would fire.
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.RemoveBranding.ToString());
                _packSaleUiService.ShowDiscountOffer();
            }
            else
                HandleClose();
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // A fresh payment session id is made for every click, so two clicks on the same offer
            // produce two distinct PaymentInfo values.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            // Analytics run after Pay but before UrlOpened is fired. State is therefore still the
            // PayPal-opening state the helper checks, and the click event can carry paymentInfo's
            // session id.
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs, paymentInfo);

            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.UrlOpened);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult keyValidationResult = null;
            // keyValidationResult is read right after this call, so the check is expected to have
            // run by the time ExecuteInDisabledKeyEnterContext returns, while key entry is
            // disabled.
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
            {
                keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
            });
            // The same validation result feeds both the reactivate-key service and the key view,
            // in that order.
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Unlike the PayPal path, analytics are sent before paying and the click event carries
            // no payment session id.
            SendAnalyticsOnPayWithCardButtonClicked(offerAcceptedEventArgs);

            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            // The in-app FastSpring system is used when the compatibility check passes; otherwise
            // the other FastSpring payment system is used. Both paths then fire the same UrlOpened
            // trigger.
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.UrlOpened);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // Activates the pack and reports the key before the success trigger, so the pack is
            // already active when the success dialog step runs; the enter-key view is closed last.
            _removeBrandingPack.Activate(e.Key);
            // The null-conditional call allows the statistics sender to be null.
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.SuccessDialogShow);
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

        #endregion

        #region Res. handlers implementations

        public void HandleClose()
        {
            // Also used internally by ShowDiscountOffer when the discount offer is not applicable.
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Bypasses the state machine: on a successful reactivation it activates the pack, reports
        /// the key and closes the enter-key view without firing any trigger. If reactivation fails,
        /// nothing happens here.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _removeBrandingPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            // This wizard does not offer the free-key link, so invoking it always throws.
            throw new NotSupportedException();
        }

        #endregion

        #region Implementation of IRemoveBrandingPackSellingWizard

        private void StartInternal()
        {
            // Started is raised before the first trigger, so subscribers are notified before any
            // offer or key view is shown.
            Started?.Invoke();

            // An already installed pack skips the offer and opens the installed-key view with the
            // current license key; otherwise the flow starts at the offer.
            if (_removeBrandingPack.IsInstalled)
                _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow, _removeBrandingPack.GetLicense().Key);
            else
                _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferShow);
        }

        public void Start()
        {
            _isForcedShow = false;

            StartInternal();
        }

        /// <summary>
        /// The packName parameter is used only for the offer analytics sender; the first event uses
        /// a fixed pack label.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Remove Branding", _isForcedShow));

            IEvent additionalEvent = null;
            // Each purchase form source selects a show-wizard event and the sales-pipeline value
            // written to the payment parameters. For example, FromMenu sends
            // RemoveBrandingPackShowWizardFromMenuEvent and sets the pipeline to "from_help_menu".
            // For a source not listed, additionalEvent stays null and no pipeline parameter is
            // set.
            switch (_purchaseFormSource)
            {
                case RemoveBrandingPackPurchaseFormSource.FromConversion:
                    additionalEvent = new RemoveBrandingPackShowWizardFromMenuEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter("fvc_remove_branding_sales_pipeline", "from_conversion");
                    break;
                case RemoveBrandingPackPurchaseFormSource.FromMenu:
                    additionalEvent = new RemoveBrandingPackShowWizardFromMenuEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter("fvc_remove_branding_sales_pipeline", "from_help_menu");
                    break;
                case RemoveBrandingPackPurchaseFormSource.FromOutputProperties:
                    _paymentParametersBuilder.SetAdditionalParameter("fvc_remove_branding_sales_pipeline", "from_format_properities");
                    additionalEvent = new RemoveBrandingPackShowWizardFromOutputProperties(_wizardSessionId);
                    break;
                case RemoveBrandingPackPurchaseFormSource.FromPopupNotification:
                    additionalEvent = new RemoveBrandingPackShowWizardFromOutputProperties(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter("fvc_remove_branding_sales_pipeline", "from_notification_popup");
                    break;
                case RemoveBrandingPackPurchaseFormSource.FromAfterConversionPopup:
                    additionalEvent = new RemoveBrandingPackShowWizardFromMenuEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter("fvc_remove_branding_sales_pipeline", "from_banner_after_conversion");
                    break;
                case RemoveBrandingPackPurchaseFormSource.FromPlayerAfterConversion:
                    additionalEvent = new RemoveBrandingPackShowWizardFromMenuEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter("fvc_remove_branding_sales_pipeline", "from_editor");
                    break;
            }
            _analytics.HandleEvent(additionalEvent);
            _analytics.HandleEvent(new RemoveBrandingPackShowPurchaseFormEvent(_wizardSessionId));

            _offerAnalyticsSender.SendShowOfferEvent(packName);
        }

        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Remove Branding", false));
            _analytics.HandleEvent(new GiraffeRemoveBrandingPackShowFormEvent(_wizardSessionId));

            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs, PaymentInfo paymentInfo)
        {
            // The two state checks pick the discount or regular PayPal analytics; in any other
            // state, only the final click event is sent.
            if (State == RemoveBrandingPackSellingState.OpenPayPalUrlFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeRemoveBrandingPayPalClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal", _purchaseFormSource.ToString());
            }

            if (State == RemoveBrandingPackSellingState.OpenPayPalUrl)
            {
                // Only OneYear and Unlimited offers get a type-specific click event; other offer
                // types still get the payment-system click event below.
                if (offerAcceptedEventArgs.Offer.Type == OfferType.OneYear)
                    _analytics.HandleEvent(new RemoveBrandingPayPalOneYearClickEvent(offerAcceptedEventArgs.Offer.TotalPrice));
                else if (offerAcceptedEventArgs.Offer.Type == OfferType.Unlimited)
                    _analytics.HandleEvent(new RemoveBrandingPayPalUnlimitedClickEvent(offerAcceptedEventArgs.Offer.TotalPrice));

                _analytics.HandleEvent(new RemoveBrandingPaymentSystemClickEvent("paypal", offerAcceptedEventArgs.Offer.Type.ToString(), _purchaseFormSource.ToString()));

                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", _purchaseFormSource.ToString());
            }

            // The pack label in the click event depends on whether the PayPal page was opened from
            // the discount offer, and the session id links it to the payment started just before.
            var clickPaymentButtonEvent = State == RemoveBrandingPackSellingState.OpenPayPalUrlFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Remove Branding", "PP", offerAcceptedEventArgs.Offer.Type.ToString(), paymentInfo.PaymentSessionId)
                : new ClickPaymentButtonEvent("Remove Branding", "PP", offerAcceptedEventArgs.Offer.Type.ToString(), paymentInfo.PaymentSessionId);
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        private void SendAnalyticsOnPayWithCardButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var clickPaymentButtonEvent = State == RemoveBrandingPackSellingState.OpenFastSpringUrlFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Remove Branding", "FS", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Remove Branding", "FS", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        #endregion
    }
}
