/*
 * Drives the Mp3 pack purchase flow by pairing a state machine with a UI service. The UI view
 * models call the public Handle methods, and most of those only fire a trigger. The state machine
 * answers by raising events. The private handlers subscribed in the constructor then show windows,
 * start payments, check or activate keys, send analytics and fire follow-up triggers. Start picks
 * the first trigger from whether the pack is already installed. The payment analytics helpers read
 * the current State, so they run before the UrlOpened trigger that follows them.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Features;
using Monetization.Packs;
using Monetization.Packs.Mp3Pack;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Common.Tools.License;

namespace Monetization.Wizards.Mp3Pack
{
    /// <summary>
    /// Implements the handler interfaces so the constructor can hand this instance to the UI
    /// service as its handlers; IPackSellingWizardSpy exposes State and the UI service for
    /// inspection.
    /// </summary>
    public class Mp3PackSellingWizard : IMp3PackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
    {
        private readonly IPack _mp3Pack;
        private readonly ILicenseChecker _licenseChecker;

        private readonly IMp3PackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;

        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastspringPaymentSystem;

        
        /// <summary>
        /// Created once per wizard and sent with the discount-form show event, so those events from
        /// one wizard share an id; each payment attempt gets its own separate Guid.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();


        /// <summary>
        /// Only stores dependencies and wires events; nothing is shown until Start is called.
        /// _keyActivationStatisticsSender may be null, which both key activation paths check.
        /// </summary>
        public Mp3PackSellingWizard(IPack mp3Pack, ILicenseChecker licenseChecker, IMp3PackStateMachine stateMachine, IPackSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics, IPaymentSystem payPalPaymentSystem, IReactivateKeyService reactivateKeyService, IReferralSystemService referralSystemService, IBusinessFeature giraffeDisplayCondition, IOfferAnalyticsSender offerAnalyticsSender, IDiscountOfferAnalyticsSender discountOfferAnalyticsSender, ICompatibilityChecker inAppCompatibilityChecker, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastspringPaymentSystem)
        {
            _mp3Pack = mp3Pack;
            _licenseChecker = licenseChecker;

            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastspringPaymentSystem = inAppFastspringPaymentSystem;

            // Passes this wizard as both handler arguments, so user actions in the view models
            // come back through the Handle methods below.
            _packSaleUiService.InitializeViewModels(this, this);

            // Each state machine event is bound to one private handler here, so those handlers run
            // only when the machine raises them, not when a Handle method is called directly.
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
            // Forwards the machine's Completed to this wizard's own Completed event, checking for
            // null so nothing is raised when no one has subscribed.
            _stateMachine.Completed += () => { if (Completed != null) Completed(); };
        }

        public Mp3PackSellingState State
        {
            get { return _stateMachine.CurrentState; }
        }

        /// <summary>
        /// Casts on every read; if the injected UI service does not implement
        /// IPackSaleUiServiceSpy, this getter throws InvalidCastException.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService
        {
            get { return (IPackSaleUiServiceSpy)_packSaleUiService; }
        }

        public event Action Completed;

        /// <summary>
        /// Starts the PayPal payment with a fresh payment id, then sends analytics, then fires
        /// UrlOpened; the analytics step reads State, so it must stay before the Fire call.
        /// </summary>
        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            _stateMachine.Fire(Mp3PackStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// Analytics come first here, again ahead of UrlOpened. The in-app FastSpring system is
        /// used when the compatibility check passes, and the regular FastSpring system otherwise.
        /// </summary>
        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            SendAnalyticsOnPayWithCardButtonClicked(offerAcceptedEventArgs);

            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastspringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }
            
            _stateMachine.Fire(Mp3PackStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// Logs the press with the key typed so far, opens the referral page, then fires
        /// OpenedReferalUrl.
        /// </summary>
        private void ReferalUrlOpening(object sender, KeyChangedEventArgs e)
        {
            _analytics.HandleEvent(new GetFreeKeyButtonPressedEvent(e.Key));
            _referralSystemService.NavigateToReferralPage();
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OpenedReferalUrl);
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            SendShowOfferEvent(PackType.Mp3Pack.ToString());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// When the feature condition is not applicable, no discount offer is shown and the flow is
        /// closed as if the user had clicked close, by firing CloseClicked.
        /// </summary>
        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.Mp3Pack.ToString());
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

        /// <summary>
        /// Validates the key while key entry is disabled in the UI, then passes the same result to
        /// the reactivation service and to the UI. The result is assigned inside the lambda, so
        /// this relies on ExecuteInDisabledKeyEnterContext running the action before it returns;
        /// otherwise null is passed on.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            Common.Tools.KeyValidationResult keyValidationResult = null;

            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
            {
                keyValidationResult = _licenseChecker.CheckKey(e.Key, tryRequestKey:true);
            });

            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);

            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// The pack is activated first, and statistics are sent only when a sender was supplied.
        /// SuccessDialogShow is fired before the enter-key window is closed.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _mp3Pack.Activate(e.Key);
            if (_keyActivationStatisticsSender != null)
                _keyActivationStatisticsSender.SendKeyActivation(e.Key);

            _stateMachine.Fire(Mp3PackStateMachineTrigger.SuccessDialogShow);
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
        
        /// <summary>
        /// An installed pack skips the offer and goes to the installed-key view with its current
        /// license key; any other pack starts at the offer.
        /// </summary>
        public void Start()
        {
            if (_mp3Pack.IsInstalled)
                _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyInstalledShow, _mp3Pack.GetLicense().Key);
            else
                _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferShow);
        }

        public void HandleClose()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Unlike HandleEnteredKeyAccept, this path does not go through the state machine. On a
        /// successful reactivation it activates the pack and closes the key window directly, and
        /// fires no trigger itself. When TryReactivateKey returns false, nothing happens.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _mp3Pack.Activate(key);
                if (_keyActivationStatisticsSender != null)
                    _keyActivationStatisticsSender.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, key);
        }

        /// <summary>
        /// Reports the show twice: to general analytics under the fixed name "Mp3 Pack", and
        /// through the offer sender under packName.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Mp3 Pack", false, null));
            _offerAnalyticsSender.SendShowOfferEvent(packName, null); 
        }

        /// <summary>
        /// Mirrors SendShowOfferEvent for the discount form, adding an event that carries this
        /// wizard's session id.
        /// </summary>
        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Mp3 Pack", false, null));
            _analytics.HandleEvent(new GiraffeMp3PackShowFormEvent(_wizardSessionId));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName, null);
        }

        /// <summary>
        /// Chooses the discount or regular event set from the current state. In the regular branch,
        /// only OneYear and Unlimited offers get a type-specific event; other offer types still get
        /// the generic pay-selected and click events.
        /// </summary>
        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            if (State == Mp3PackSellingState.OpenPayPalUrlFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeMp3PackPayPalClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }
            else
            {
                if (offerAcceptedEventArgs.Offer.Type == OfferType.OneYear)
                    _analytics.HandleEvent(new Mp3PackPayPalOneYearClickEvent());
                else if (offerAcceptedEventArgs.Offer.Type == OfferType.Unlimited) 
                    _analytics.HandleEvent(new Mp3PackPayPalUnlimitedClickEvent());

                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }
            // The click event is labelled "PP" with the offer type's string form; only the pack
            // name differs between the discount and regular states.
            var clickPaymentButtonEvent = State == Mp3PackSellingState.OpenPayPalUrlFromDiscount ? new ClickPaymentButtonEvent("Giraffe Mp3 Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()) : new ClickPaymentButtonEvent("Mp3 Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        /// <summary>
        /// Card payments are logged as a Stripe cart show with the product name, plus a click event
        /// labelled "Stripe". The pack name switches on whether the state is
        /// OpenFastSpringUrlFromDiscount.
        /// </summary>
        private void SendAnalyticsOnPayWithCardButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            var clickPaymentButtonEvent = State == Mp3PackSellingState.OpenFastSpringUrlFromDiscount ? new ClickPaymentButtonEvent("Giraffe Mp3 Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString()) : new ClickPaymentButtonEvent("Mp3 Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }
    }
}
