/*
 * Builds a fully wired Mp3PackSellingWizard each time CreateInstance is called. The factory itself
 * only holds shared services. Every call creates new text providers, regular and discount offers,
 * view model factories, a UI service and a state machine starting in Initial. It then hands those,
 * with the shared services, to the wizard constructor. Prices, discount and currency are read
 * during creation, so a wizard shows the values that were current when it was built.
 */
using Common.Features;
using Common.DravotoDialogs;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Common.Services;
using Monetization.Packs.Mp3Pack;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Analytics;


namespace Monetization.Wizards.Mp3Pack
{
    public class Mp3PackSellingWizardFactory : IMp3PackSellingWizardFactory
    {
        private readonly IPack _mp3Pack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _licenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastspringPaymentSystem;


        /// <summary>
        /// Stores dependencies only. The navigator, dialog shower, executor, price providers,
        /// offers factory and design provider are used to build per-wizard objects, while the rest
        /// are passed straight to each wizard.
        /// </summary>
        public Mp3PackSellingWizardFactory(IPack mp3Pack, INavigator navigator, ISubscriptionPricesProvider subscriptionPricesProvider, IOfferCurrencyProvider offerCurrencyProvider, IKeyValidationTextProvider keyValidationTextProvider, ILicenseChecker licenseChecker, INotifyDialogShower dialogShower, IExecutor executor, IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics, IPaymentSystem payPalPaymentSystem, IReactivateKeyService reactivateKeyService, IReferralSystemService referralSystemService, IBusinessFeature giraffeDisplayCondition, IPackOffersFactory packOffersFactory, IOfferDesignProvider offerDesignProvider, IOfferAnalyticsSender offerAnalyticsSender, IDiscountOfferAnalyticsSender discountOfferAnalyticsSender, ICompatibilityChecker inAppCompatibilityChecker, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastspringPaymentSystem)
        {
            _mp3Pack = mp3Pack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _licenseChecker = licenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastspringPaymentSystem = inAppFastspringPaymentSystem;
        }

        public IMp3PackSellingWizard CreateInstance()
        {
            // A new text provider factory per call supplies both the pack forms and the pack
            // features texts used by the view models below.
            var textProvidersFactory = new Mp3PackTextProvidersFactory();
            var packFormsTextProvider = textProvidersFactory.CreatePackFormsTextProvider();
            var packFeaturesTextProvider = textProvidersFactory.CreatePackFeaturesTextProvider();

            // The currency is fetched once per wizard and used only for the sign in the discount
            // offer text.
            var currency = _offerCurrencyProvider.GetCurrency();
            
            // Regular offers are priced by the subscription price provider as given. The discount
            // offer below uses the same object viewed as a discount price provider.
            var offers = _packOffersFactory.GetMp3PackOffers(_subscriptionPricesProvider);
            // The subscription price provider must also implement IDiscountPriceProvider;
            // otherwise this cast throws InvalidCastException and no wizard is created.
            var discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            var discountOffer = _packOffersFactory.GetDiscountMp3PackOffers(discountPriceProvider);
            // The discount text combines a resource string, the discount from the price provider,
            // and the discount offer's TotalPrice with the currency sign.
            var giraffeOfferTextProvider = new GiraffeOfferTextProvider(Monetization.Resources.Monetization.CarambaForMp3Pack,
                discountPriceProvider.GetDiscount(), discountOffer.TotalPrice,
                currency.ToCurrencySign());
            
            // The discount view models and the regular pack view models share the same pack forms
            // text provider.
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(discountOffer,
                giraffeOfferTextProvider, packFormsTextProvider);

            // The regular offers and the discount view model factory both feed this factory, so
            // one UI service can show either form.
            var packViewModelFactory =
                new PackViewModelsFactory(_keyValidationTextProvider, packFormsTextProvider,
                    packFeaturesTextProvider, _offerDesignProvider, discountOfferViewModelFactory, offers, true);
            
            // The wizard later calls InitializeViewModels on this UI service to attach itself as
            // the handler for its view models.
            var packSaleUiService = new PackSaleUiService(packViewModelFactory, _navigator,
                _dialogShower);
            // Each wizard gets its own state machine starting in Initial, so wizards created by
            // one factory share no flow state.
            return new Mp3PackSellingWizard(_mp3Pack, _licenseChecker,
                new Mp3PackStateMachine(_executor, Mp3PackSellingState.Initial), packSaleUiService,
                _keyActivationStatisticsSender, _analytics, _payPalPaymentSystem,
                _reactivateKeyService, _referralSystemService, _giraffeDisplayCondition,
                _offerAnalyticsSender, _discountOfferAnalyticsSender, _inAppCompatibilityChecker,
                _fastSpringPaymentSystem, _inAppFastspringPaymentSystem);
        }
    }
}
