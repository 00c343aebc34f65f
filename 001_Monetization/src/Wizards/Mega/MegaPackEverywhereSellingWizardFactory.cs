/*
 * Builds a new mega pack "everywhere" selling wizard for each purchase form source. The
 * constructor only stores injected services. CreateInstance then builds the parts specific to that
 * call: text providers for the source, the regular offers, a discount offer whose product depends
 * on a split test group, and the view-model and UI services built on top of them. It passes these,
 * together with the stored services and a new state machine, to the wizard. Wizards created by the
 * same factory share the injected services but none of the per-call objects.
 */
using Analytics;
using Common.DravotoDialogs;
using Common.Features;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Resources;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.Mega
{
    /// <summary>
    /// Fields are assigned once in the constructor and never reassigned, so one factory can create
    /// any number of wizards without state carrying over between them.
    /// </summary>
    public class MegaPackEverywhereSellingWizardFactory : IMegaPackSellingWizardFactory
    {
        private readonly IPack _megaPack;

        private readonly INavigator _navigator;

        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;

        private readonly IOfferCurrencyProvider _offerCurrencyProvider;

        private readonly IKeyValidationTextProvider _keyValidationTextProvider;

        private readonly ILicenseChecker _megaPackLicenseChecker;

        private readonly INotifyDialogShower _dialogShower;

        private readonly IExecutor _asyncExecutor;

        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;

        private readonly IAnalytics _analytics;

        /// <summary>
        /// The five payment systems all have the type IPaymentSystem, so the compiler cannot catch
        /// two of them being swapped in the constructor or in the wizard call; their argument order
        /// must stay the same in both places.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;

        private readonly IPaymentSystem _fastSpringPaymentSystem;

        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;

        private readonly IPaymentSystem _paddlePaymentSystem;

        private readonly IPaymentSystem _inAppPaddlePaymentSystem;

        private readonly ICompatibilityChecker _inAppCompatibilityChecker;

        private readonly IReactivateKeyService _reactivateKeyService;

        /// <summary>
        /// This condition is passed to the wizard unchanged; the factory itself never evaluates it.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;

        private readonly IPackOffersFactory _packOffersFactory;

        private readonly IOfferDesignProvider _offerDesignProvider;

        private readonly IOfferAnalyticsSender _offerAnalyticsSender;

        private readonly IExtendablePaymentParametersBuilder _paymentsParametersBuilder;

        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        private readonly IInAppSuccessfulPaymentDetector _inAppSuccessfulPaymentDetector;

        private readonly IAutoActivationService _autoActivationService;

        /// <summary>
        /// Arguments are stored without null checks, so a missing dependency only shows up when
        /// CreateInstance or the wizard first uses it.
        /// </summary>
        public MegaPackEverywhereSellingWizardFactory(
            IPack megaPack,
            INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker megaPackLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor asyncExecutor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            IPaymentSystem paddlePaymentSystem,
            IPaymentSystem inAppPaddlePaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IPackOffersFactory packOffersFactory,
            IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            IExtendablePaymentParametersBuilder paymentsParametersBuilder,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            IInAppSuccessfulPaymentDetector inAppSuccessfulPaymentDetector,
            IAutoActivationService autoActivationService)
        {
            _megaPack = megaPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _megaPackLicenseChecker = megaPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _paddlePaymentSystem = paddlePaymentSystem;
            _inAppPaddlePaymentSystem = inAppPaddlePaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _paymentsParametersBuilder = paymentsParametersBuilder;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _inAppSuccessfulPaymentDetector = inAppSuccessfulPaymentDetector;
            _autoActivationService = autoActivationService;
        }

        public IMegaPackSellingWizard CreateInstance(MegaPackPurchaseFormSource purchaseFormSource)
        {
            // Text depends on the purchase form source, so the text providers are created on every
            // call rather than injected.
            var textProvidersFactory = new MegaPackEverywhereTextProvidersFactory(purchaseFormSource);

            var packFormsTextProvider = textProvidersFactory.CreatePackFormsTextProvider();

            var packFeatureTextProvider = textProvidersFactory.CreatePackFeaturesTextProvider();

            // The source is also passed on, so the design provider can be chosen per call.
            var offerDesignProvider = GetDesignProviderBySource(purchaseFormSource);

            // The currency is read once and shared by the discount offer and its text, so the
            // price and the currency sign always match.
            var currency = _offerCurrencyProvider.GetCurrency();

            // The regular offers take their prices from the same provider that is cast below for
            // the discount price.
            var offers = _packOffersFactory.GetMegaPackEverywhereOffers(_subscriptionPricesProvider);

            // This direct cast throws InvalidCastException unless the injected subscription prices
            // provider also implements IDiscountPriceProvider. The call depends on that.
            var discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;

            var productSale = GetMegaPackSale();

            // The discount offer uses the discount price, the split-test product, the
            // MegaPackEverywhere pack type and the Discount offer type; its last argument is null.
            var discountOffer = new Offer(
                discountPriceProvider.GetDiscountPrice(),
                productSale,
                PackType.MegaPackEverywhere,
                OfferType.Discount,
                currency,
                null);

            // GetDiscountPrice is called again here instead of reusing the value passed to the
            // offer, so the displayed price matches the offer only if the provider returns the
            // same value on both calls.
            var textProvider = new GiraffeOfferTextProvider(
                Monetization.Resources.Monetization.CarambaForMegaPackEverywhere,
                discountPriceProvider.GetDiscount(),
                discountPriceProvider.GetDiscountPrice(),
                currency.ToCurrencySign());

            // This factory ties the discount offer to its text, so the UI can build the discount
            // view model without seeing prices directly.
            var discountOfferFactory = new DiscountOfferViewModelFactory(
               discountOffer,
               textProvider,
               packFormsTextProvider);

            // All view models, including the discount one and the regular offers, come from this
            // one PackViewModelsFactory. The UI service adds navigation and dialogs on top of it.
            var packSaleUiService = new PackSaleUiService(
                new PackViewModelsFactory(
                    _keyValidationTextProvider,
                    packFormsTextProvider,
                    packFeatureTextProvider,
                    offerDesignProvider,
                    discountOfferFactory,
                    offers),
                _navigator,
                _dialogShower);

            // Each wizard gets its own state machine over the shared async executor. The purchase
            // form source is also passed through so the wizard knows where the purchase started.
            return new MegaPackEverywhereSellingWizard(
                _megaPack,
                _megaPackLicenseChecker,
                new MegaPackEverywhereStateMachine(_asyncExecutor),
                packSaleUiService,
                _keyActivationStatisticsSender,
                _analytics,
                _payPalPaymentSystem,
                _fastSpringPaymentSystem,
                _inAppFastSpringPaymentSystem,
                _paddlePaymentSystem,
                _inAppPaddlePaymentSystem,
                _inAppCompatibilityChecker,
                _reactivateKeyService,
                _giraffeDisplayCondition,
                _offerAnalyticsSender,
                _paymentsParametersBuilder,
                purchaseFormSource,
                _discountOfferAnalyticsSender,
                _inAppSuccessfulPaymentDetector,
                _autoActivationService);
        }

        /// <summary>
        /// Picks the discount product from the OptimalPriceTrialUnlimSplitTest. If the test was
        /// added and the group is Middle, the result is MegaPackEverywhere_Sale_10_2. If the group
        /// is High, the result is MegaPackEverywhere_Sale_10_1. Any other group, or a test that was
        /// not added, falls through to MegaPackEverywhere_Sale_7.
        /// </summary>
        private static Products GetMegaPackSale()
        {
            if (SplitTests.WasAdded<OptimalPriceTrialUnlimSplitTest>())
            {
                if (SplitTests.GetSplitTestGroupFor<OptimalPriceTrialUnlimSplitTest>() ==
                    OptimalPriceTrialUnlimSplitTest.Groups.Middle)
                {
                    return Products.MegaPackEverywhere_Sale_10_2;
                }

                // The group is read a second time rather than stored; both reads must give the
                // same group for the branches to stay exclusive.
                if (SplitTests.GetSplitTestGroupFor<OptimalPriceTrialUnlimSplitTest>() ==
                    OptimalPriceTrialUnlimSplitTest.Groups.High)
                {
                    return Products.MegaPackEverywhere_Sale_10_1;
                }
            }

            return Products.MegaPackEverywhere_Sale_7;
        }

        /// <summary>
        /// Returns a new MegaPackEverywhereOfferDesignProvider whatever the source is, so every
        /// wizard gets its own design provider instance.
        /// </summary>
        private IOfferDesignProvider GetDesignProviderBySource(MegaPackPurchaseFormSource purchaseFormSource)
        {
            return new MegaPackEverywhereOfferDesignProvider();
        }
    }
}
