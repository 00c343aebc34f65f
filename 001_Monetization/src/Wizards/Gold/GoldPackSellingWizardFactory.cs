/*
 * Builds a GoldPackSellingWizard for a given purchase source. The constructor stores collaborators
 * that every wizard shares, including one payment parameters builder and the payment systems. Each
 * CreateInstance call assembles fresh per-wizard parts: regular and discount offers from the
 * subscription prices provider, Gold text providers, the giraffe text for the discount offer,
 * view-model factories, a UI service, and a new state machine that starts in Initial. The
 * subscription prices provider is also cast to IDiscountPriceProvider, so it must implement both
 * interfaces.
 */
using Analytics;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Gold;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackFeatures;

namespace Monetization.Wizards.Gold {
    /// <summary>
    /// Each CreateInstance call yields an independent wizard whose offers and currency are read at
    /// that moment.
    /// </summary>
    public class GoldPackSellingWizardFactory: IGoldPackSellingWizardFactory {
        private readonly IPack _goldPack;
        private readonly INavigator _navigator;
        /// <summary>
        /// Also used as IDiscountPriceProvider through a cast in CreateInstance, which throws
        /// InvalidCastException if the injected object lacks that interface.
        /// </summary>
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _goldPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        /// <summary>
        /// This one builder goes to every wizard created here; each wizard sets and later removes
        /// the purchase-source tag on it.
        /// </summary>
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastspringPaymentSystem;

        /// <summary>
        /// Only stores references; no prices, offers or currency are read until CreateInstance.
        /// </summary>
        public GoldPackSellingWizardFactory(IPack goldPack,
                                            INavigator navigator,
                                            ISubscriptionPricesProvider subscriptionPricesProvider,
                                            IOfferCurrencyProvider offerCurrencyProvider,
                                            IKeyValidationTextProvider keyValidationTextProvider,
                                            ILicenseChecker goldPackLicenseChecker,
                                            INotifyDialogShower dialogShower,
                                            IExecutor asyncExecutor,
                                            IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                            IAnalytics analytics,
                                            IPaymentSystem payPalPaymentSystem,
                                            IReactivateKeyService reactivateKeyService,
                                            IReferralSystemService referralSystemService,
                                            IBusinessFeature giraffeDisplayCondition,
                                            IPackOffersFactory packOffersFactory,
                                            IPaymentParametersBuilder paymentParametersBuilder,
                                            IOfferDesignProvider offerDesignProvider,
                                            IOfferAnalyticsSender offerAnalyticsSender,
                                            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
                                            ICompatibilityChecker inAppCompatibilityChecker,
                                            IPaymentSystem fastSpringPaymentSystem,
                                            IPaymentSystem inAppFastspringPaymentSystem) {
            _goldPack = goldPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _goldPackLicenseChecker = goldPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _paymentParametersBuilder = paymentParametersBuilder;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastspringPaymentSystem = inAppFastspringPaymentSystem;
        }

        public IGoldPackSellingWizard CreateInstance(GoldPackPurchaseFormSource purchaseFormSource) {
            // The forms text provider made here is shared by the discount view-model factory and
            // the pack view-model factory, so both use the same form texts.
            var goldPackTextProvidersFactory = new GoldPackTextProvidersFactory();
            IPackFormsTextProvider packFormsTextProvider = goldPackTextProvidersFactory.CreatePackFormsTextProvider();
            IPackFeaturesTextProvider packFeaturesTextProvider = goldPackTextProvidersFactory.CreatePackFeaturesTextProvider();
            // Currency is read per call and used here only for the currency sign in the giraffe
            // offer text.
            var currency = _offerCurrencyProvider.GetCurrency();
            // The regular offers come from the same price provider that is cast below for the
            // discount offer.
            var offers = _packOffersFactory.GetGoldPackOffers(_subscriptionPricesProvider);

            // Explicit cast: fails with InvalidCastException unless the subscription prices
            // provider also implements IDiscountPriceProvider.
            IDiscountPriceProvider discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            var discountOffer = _packOffersFactory.GetDiscountGoldPackOffers(discountPriceProvider);

            // The giraffe text combines the resource string with the discount value, the discount
            // offer's total price and the currency sign derived above.
            var giraffeOfferTextProvider = new GiraffeOfferTextProvider(Resources.Monetization.CarambaForGoldPack,
                                                                        discountPriceProvider.GetDiscount(),
                                                                        discountOffer.TotalPrice,
                                                                        currency.ToCurrencySign());
            // Wraps the single discount offer and its giraffe text so that PackViewModelsFactory
            // can produce the discount view.
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(discountOffer,
                                                                                  giraffeOfferTextProvider,
                                                                                  packFormsTextProvider);
            // Receives the full regular offer list and the discount view-model factory, so one
            // factory serves both the regular and the discount screens.
            var packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider,
                                                                  packFormsTextProvider,
                                                                  packFeaturesTextProvider,
                                                                  _offerDesignProvider,
                                                                  discountOfferViewModelFactory,
                                                                  offers,
                                                                  true);
            // The UI service is new for each wizard, but the navigator and dialog shower it uses
            // are the factory's shared instances.
            var packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);

            // Each wizard gets its own GoldPackStateMachine starting at
            // GoldPackSellingState.Initial, and purchaseFormSource is passed through to drive its
            // analytics and payment tag. The three IPaymentSystem arguments (PayPal, FastSpring,
            // in-app FastSpring) are told apart only by position.
            return new GoldPackSellingWizard(_goldPack,
                                             _goldPackLicenseChecker,
                                             new GoldPackStateMachine(_asyncExecutor, GoldPackSellingState.Initial),
                                             packSaleUiService,
                                             _keyActivationStatisticsSender,
                                             _analytics,
                                             _payPalPaymentSystem,
                                             _reactivateKeyService,
                                             _referralSystemService,
                                             _giraffeDisplayCondition,
                                             purchaseFormSource,
                                             _paymentParametersBuilder,
                                             _offerAnalyticsSender,
                                             _discountOfferAnalyticsSender,
                                             _inAppCompatibilityChecker,
                                             _fastSpringPaymentSystem,
                                             _inAppFastspringPaymentSystem);
        }
    }
}
