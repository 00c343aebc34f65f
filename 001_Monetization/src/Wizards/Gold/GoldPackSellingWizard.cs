/*
 * Runs the Gold pack purchase flow as a loop between UI callbacks and a state machine. The public
 * Handle* methods, called by the view models this wizard registers itself with, only fire triggers
 * on IGoldPackStateMachine. The machine then raises events that the constructor subscribed to, and
 * those private handlers do the actual work: showing screens, starting PayPal or FastSpring
 * payments, validating and activating keys, and sending analytics. Some handlers fire a follow-up
 * trigger such as UrlOpened. Start chooses the first trigger from whether the pack is already
 * installed. When the machine completes, the wizard raises its own Completed event and removes the
 * purchase-source payment parameter that was set when the offer was shown. One session Guid per
 * wizard ties its analytics events together.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Gold;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackFeatures;

namespace Monetization.Wizards.Gold {
    /// <summary>
    /// Acts as the handler for offer, close and key-entry results from the UI, and exposes its UI
    /// service for inspection through IPackSaleUiServiceSpy.
    /// </summary>
    public class GoldPackSellingWizard: IGoldPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy {
        /// <summary>
        /// Key of the extra payment parameter that SendShowOfferEvent sets from the purchase source
        /// and the Completed handler removes.
        /// </summary>
        private const string FvcGoldPackFromString = "fvc_gold_pack_from";
        private readonly IPack _goldPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IGoldPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly GoldPackPurchaseFormSource _purchaseFormSource;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastspringPaymentSystem;
        
        /// <summary>
        /// Explicit cast of the injected UI service. Reading this property throws
        /// InvalidCastException if that service does not also implement IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

        /// <summary>
        /// Generated once per wizard instance and sent with the show-wizard and discount-form
        /// events, so events from one wizard run share an id.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        public GoldPackSellingWizard(
                                    IPack goldPack, 
                                    ILicenseChecker licenseChecker,
                                    IGoldPackStateMachine stateMachine,
                                    IPackSaleUiService packSaleUiService,
                                    IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                    IAnalytics analytics,
                                    IPaymentSystem payPalPaymentSystem,
                                    IReactivateKeyService reactivateKeyService,
                                    IReferralSystemService referralSystemService,
                                    IBusinessFeature giraffeDisplayCondition,
                                    GoldPackPurchaseFormSource purchaseFormSource,
                                    IPaymentParametersBuilder paymentParametersBuilder,
                                    IOfferAnalyticsSender offerAnalyticsSender,
                                    IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
                                    ICompatibilityChecker inAppCompatibilityChecker,
                                    IPaymentSystem fastSpringPaymentSystem,
                                    IPaymentSystem inAppFastspringPaymentSystem) {
            _goldPack = goldPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _purchaseFormSource = purchaseFormSource;
            _paymentParametersBuilder = paymentParametersBuilder;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastspringPaymentSystem = inAppFastspringPaymentSystem;
            // Registers this wizard with the UI service before any state machine event can fire,
            // so user actions on the views reach the Handle* methods below.
            _packSaleUiService.InitializeViewModels(this, this);
                         
            // Each state machine event is bound to a handler that performs the side effects for
            // that state. Triggers fired from inside these handlers re-enter the machine.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
            _stateMachine.ReferalUrlOpening += ReferalUrlOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // Listeners on Completed run first; then the purchase-source tag is removed. The
            // existence check keeps the default source, which never sets the tag, from calling
            // RemoveAdditionalParameter. The builder is the one the factory passes to every
            // wizard, so the tag would otherwise stay on it.
            _stateMachine.Completed += () => {
                                           Completed?.Invoke();
                                           if(_paymentParametersBuilder.IsExistsAdditionalParameter(FvcGoldPackFromString)) {
                                               _paymentParametersBuilder.RemoveAdditionalParameter(FvcGoldPackFromString);
                                           }
                                       };
        }

        /// <summary>
        /// Analytics are sent first because they read State, which must still be the
        /// FastSpring-opening state; after UrlOpened fires, State changes. Payment then goes
        /// through the in-app FastSpring system when the compatibility check passes, and through
        /// the regular FastSpring system otherwise.
        /// </summary>
        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {
            SendAnalyticsOnPayWithCardButtonClicked(offerAcceptedEventArgs);

            // Each payment attempt gets a new Guid, so repeated clicks produce distinct
            // PaymentInfo ids for the same offer.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            if(_inAppCompatibilityChecker.IsCompatible()) {
                _inAppFastspringPaymentSystem.Pay(paymentInfo);
            }
            else {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }
            // Moves the machine out of the URL-opening state once the payment has been started.
            _stateMachine.Fire(GoldPackStateMachineTrigger.UrlOpened);
        }

        public GoldPackSellingState State => _stateMachine.CurrentState;


        /// <summary>
        /// Used to choose the watermark flag on the PayPal Year and Unlimited click events.
        /// </summary>
        private bool IsPurchaseFromCustomWatermark => _purchaseFormSource == GoldPackPurchaseFormSource.FromCustomWatermark;


        /// <summary>
        /// Unlike the card path, payment starts before analytics here. Both still run before
        /// UrlOpened, so SendAnalyticsOnPaypalButtonClicked sees the PayPal-opening state.
        /// </summary>
        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            _stateMachine.Fire(GoldPackStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// The key carried by the trigger is only used for the analytics event; the referral page
        /// opens regardless of its value.
        /// </summary>
        private void ReferalUrlOpening(object sender, KeyChangedEventArgs e) {
            _analytics.HandleEvent(new GetFreeKeyButtonPressedEvent(e.Key));
            _referralSystemService.NavigateToReferralPage();
            _stateMachine.Fire(GoldPackStateMachineTrigger.OpenedReferalUrl);
        }

        /// <summary>
        /// The license check runs inside the UI service's disabled-key-entry context, and its
        /// result is captured through the closure. Only after that context returns is the result
        /// passed on, first to the reactivation service and then to the UI.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e) {
            KeyValidationResult keyValidationResult = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(
                () => {
                    keyValidationResult = _licenseChecker.CheckKey(e.Key,true);
                }
            );
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Activates the pack with the entered key and sends activation statistics only when a
        /// sender was injected (null-conditional). It then fires SuccessDialogShow, whose
        /// SuccessDialog event shows the dialog through ShowSuccessDialog, and finally closes the
        /// key-entry view.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e) {
            _goldPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(GoldPackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e) {
            _packSaleUiService.ShowSuccessDialog();
        }

        /// <summary>
        /// Reached from Start when the pack is already installed; the key is the installed
        /// license's key.
        /// </summary>
        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e) {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        /// <summary>
        /// Logs that the insert-key window was shown, then displays it.
        /// </summary>
        private void KeyEnter(object sender, EventArgs e) {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }


        /// <summary>
        /// Sends the show events, which also set the purchase-source payment tag, before the offer
        /// becomes visible.
        /// </summary>
        private void ShowOffer(object sender, EventArgs e) {
            SendShowOfferEvent(PackType.Gold.ToString());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// When the giraffe display condition is not applicable, the discount offer is skipped by
        /// firing CloseClicked, exactly as if the user had closed it.
        /// </summary>
        private void ShowDiscountOffer(object sender, EventArgs e) {
            if(_giraffeDisplayCondition.IsApplicable()) {
                SendShowDiscountOfferEvent(PackType.Gold.ToString());
                _packSaleUiService.ShowDiscountOffer();
            } else {
                HandleClose();
            }
        }


        /// <summary>
        /// The Handle* methods only translate UI actions into triggers. What each action actually
        /// does depends on the current state and the event the machine raises in response.
        /// </summary>
        public void HandleClose() {
            _stateMachine.Fire(GoldPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey() {
            _stateMachine.Fire(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        /// <summary>
        /// The chosen offer travels as the trigger argument, so the payment handler can price and
        /// label the payment.
        /// </summary>
        public void HandlePayWithPayPal(IOffer offer) {
            _stateMachine.Fire(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer) {
            _stateMachine.Fire(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key) {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key) {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink() {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Reactivation bypasses the state machine. On success it activates, sends statistics and
        /// closes the key-entry view directly, without firing SuccessDialogShow as KeyEnterAccept
        /// does. When TryReactivateKey returns false, nothing happens here.
        /// </summary>
        public void HandleReactivateKeyLink(string key) {
            if(_reactivateKeyService.TryReactivateKey(key)) {
                _goldPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key) {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, key);
        }

        /// <summary>
        /// Entry point of the flow. An installed pack opens the installed-key view with the current
        /// license key; otherwise the offer is shown.
        /// </summary>
        public void Start() {
            if(_goldPack.IsInstalled) {
                _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyInstalledShow, _goldPack.GetLicense().Key);
            } else {
                _stateMachine.Fire(GoldPackStateMachineTrigger.OfferShow);
            }
        }

        public event Action Completed;

        /// <summary>
        /// The generic ShowPackOfferEvent always uses the literal "Gold Pack", and packName goes
        /// only to the offer analytics sender. Each known source then picks its own show-wizard
        /// event and payment tag. For example, FromAds sends GoldPackShowWizardFromAdsEvent and
        /// sets fvc_gold_pack_from to "from_ads". The default branch sends GoldPackShowWizardEvent
        /// and sets no tag.
        /// </summary>
        private void SendShowOfferEvent(string packName) {
            _analytics.HandleEvent(new ShowPackOfferEvent("Gold Pack", false, null));
            _offerAnalyticsSender.SendShowOfferEvent(packName, null);

            Analytics.IEvent showWizardEvent;
            switch(_purchaseFormSource) {
                case GoldPackPurchaseFormSource.FromMenu:
                    showWizardEvent = new GoldPackShowWizardFromMenuEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_help_menu");
                    break;
                case GoldPackPurchaseFormSource.FromAds:
                    showWizardEvent = new GoldPackShowWizardFromAdsEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_ads");
                    break;
                case GoldPackPurchaseFormSource.FromDvd:
                    showWizardEvent = new GoldPackShowWizardFromDvdEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "dvdmenu");
                    break;
                case GoldPackPurchaseFormSource.FromConversion:
                    showWizardEvent = new GoldPackShowWizardFromConversionEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_conversion");
                    break;
                case GoldPackPurchaseFormSource.FromCustomWatermark:
                    showWizardEvent = new GoldPackShowWizardFromCustomWatermarkEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_custom_watermark");
                    break;
                default:
                    showWizardEvent = new GoldPackShowWizardEvent(_wizardSessionId);
                    break;
            }
            _analytics.HandleEvent(showWizardEvent);
        }

        /// <summary>
        /// The discount path sends the "Giraffe Gold Pack" show event and the giraffe form event
        /// with this wizard's session id, then notifies the discount analytics sender.
        /// </summary>
        private void SendShowDiscountOfferEvent(string packName) {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Gold Pack", false, null));
            _analytics.HandleEvent(new GiraffeGoldPackShowFormEvent(_wizardSessionId));

            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName, null);
        }

        /// <summary>
        /// The two state checks cannot both match. From the discount offer, only the giraffe click
        /// and the discount pay-selected event are sent. From the regular offer, Year and Unlimited
        /// offers get their own click event; other offer types get none but still reach
        /// SendPaySelectedEvent. In any other state, only the ClickPaymentButtonEvent below is
        /// sent.
        /// </summary>
        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs) {
            if(State == GoldPackSellingState.OpenPayPalUrlFromDiscount) {
                _analytics.HandleEvent(new GiraffeGoldPackPayPalClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }

            if(State == GoldPackSellingState.OpenPayPalUrl) {
                if(offerAcceptedEventArgs.Offer.Type == OfferType.Year) {
                    _analytics.HandleEvent(new GoldPackPayPalOneYearClickEvent(IsPurchaseFromCustomWatermark));
                } else if(offerAcceptedEventArgs.Offer.Type == OfferType.Unlimited) {
                    _analytics.HandleEvent(new GoldPackPayPalUnlimitedClickEvent(IsPurchaseFromCustomWatermark));
                }

                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }

            // The event label is chosen from the state: "Giraffe Gold Pack" when paying from the
            // discount offer, "Gold Pack" otherwise. The offer type name goes in as its string
            // form, for example "Year".
            var clickPaymentButtonEvent = State == GoldPackSellingState.OpenPayPalUrlFromDiscount
                   ? new ClickPaymentButtonEvent("Giraffe Gold Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString())
                   : new ClickPaymentButtonEvent("Gold Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        /// <summary>
        /// Card payments send only the generic click event, labelled "FS" instead of the "PP" used
        /// by the PayPal path, with the same discount-versus-regular label rule.
        /// </summary>
        private void SendAnalyticsOnPayWithCardButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs) {
            var clickPaymentButtonEvent = State == GoldPackSellingState.OpenFastSpringUrlFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Gold Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Gold Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

    }
}
