/*
 * Builds a new, fully wired web pack selling wizard on each CreateInstance call. Services shared
 * by every wizard are injected once through the constructor and kept in fields. Each call then
 * builds per-wizard parts: form and feature text providers, the regular offers and the discount
 * offer with its text, the view-model factory, the UI service and a new state machine starting in
 * Initial. So every wizard has its own sale state and UI service, while payments, analytics,
 * license checking and reactivation are shared.
 */
using Analytics;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Packs;
using Monetization.Packs.WebWithFastSpring;
using Monetization.Resources;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Wizards.Web {
    public class WebPackSellingWizardFactory : IWebPackSellingWizardFactory {
        private readonly IPack _webPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _webPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        public WebPackSellingWizardFactory(IPack webPack, INavigator navigator, ISubscriptionPricesProvider subscriptionPricesProvider, IOfferCurrencyProvider offerCurrencyProvider, IKeyValidationTextProvider keyValidationTextProvider, ILicenseChecker webPackLicenseChecker,
            INotifyDialogShower dialogShower, IExecutor asyncExecutor, IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics, IPaymentSystem payPalPaymentSystem, 
            IReactivateKeyService reactivateKeyService, IBusinessFeature giraffeDisplayCondition, IPackOffersFactory packOffersFactory, IOfferDesignProvider offerDesignProvider, 
            IOfferAnalyticsSender offerAnalyticsSender, IDiscountOfferAnalyticsSender discountOfferAnalyticsSender, ICompatibilityChecker inAppCompatibilityChecker, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem) {
            _webPack = webPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _webPackLicenseChecker = webPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }
        
        /// <summary>
        /// Currency and offers are fetched on each call, so every wizard uses the prices and
        /// currency the providers report when it is created.
        /// </summary>
        public IWebPackSellingWizard CreateInstance() {
            var webPackFormsTextProvider = new WebPackFormsTextProvider();
            var webPackFeaturesTextProvider = new WebPackFeaturesTextProvider();

            var currency = _offerCurrencyProvider.GetCurrency();
            var offers = _packOffersFactory.GetWebPackOffers(_subscriptionPricesProvider);

            // The subscription price provider must also implement IDiscountPriceProvider;
            // otherwise this cast throws InvalidCastException and no wizard is created.
            var discountPriceProvider = (IDiscountPriceProvider) _subscriptionPricesProvider;
            var discountWebPackOffer = _packOffersFactory
                .GetDiscountWebPackOffer(discountPriceProvider);

            // The discount text is built from the provider's discount, the discount offer's total
            // price and the sign of the currency read above.
            var carambaTextProvider = new GiraffeOfferTextProvider(Resources.Monetization.CarambaForWebPack,
                discountPriceProvider.GetDiscount(), discountWebPackOffer.TotalPrice, currency.ToCurrencySign());
            // The discount form shares the same form text provider as the regular offer forms.
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(
                discountWebPackOffer, carambaTextProvider, webPackFormsTextProvider);

            // The regular offers and the discount view-model factory both feed this one factory,
            // with the pack marked as not bought.
            var viewModelFactory = new PackViewModelsFactory(_keyValidationTextProvider,
                webPackFormsTextProvider, webPackFeaturesTextProvider, _offerDesignProvider,
                discountOfferViewModelFactory, offers, isPackBought: false);

            // The UI service is created per wizard and later receives the wizard as its handler in
            // the wizard's constructor.
            var packSaleUiService = new PackSaleUiService(viewModelFactory, _navigator, _dialogShower);

            // Arguments are positional and the PayPal, FastSpring and in-app FastSpring systems
            // share the IPaymentSystem type, so swapping any two of them still compiles; their
            // order must match the wizard's constructor.
            return new WebPackSellingWizard(_webPack, _webPackLicenseChecker, 
                new WebPackStateMachine(_asyncExecutor, WebPackSellingState.Initial),
                packSaleUiService, _keyActivationStatisticsSender, _analytics,
                _payPalPaymentSystem, _reactivateKeyService, _giraffeDisplayCondition, 
                _offerAnalyticsSender, _discountOfferAnalyticsSender, _inAppCompatibilityChecker, 
                _fastSpringPaymentSystem, _inAppFastSpringPaymentSystem);
        }
    }
}
