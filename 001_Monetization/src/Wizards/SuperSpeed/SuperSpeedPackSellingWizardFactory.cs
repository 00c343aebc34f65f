/*
 * Holds one pack's shared dependencies and assembles two kinds of selling wizard from them on
 * demand. CreateInstance builds a fresh graph on every call: text providers, regular and discount
 * offers priced at call time, a view-model factory, a UI service and a new state machine starting
 * in Initial. All of it goes into a full selling wizard. CreateOneClickToCheckoutInstance builds a
 * lighter wizard around the first regular offer, with an already-have-key UI and only the card
 * payment systems. Every field is assigned once in the constructor, so wizards from separate calls
 * share the injected services but not state machines or view models.
 */
using System.Linq;
using Analytics;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.SuperSpeedWithFastSpring;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Wizards.SuperSpeed
{
    public class SuperSpeedPackSellingWizardFactory : ISuperSpeedPackSellingWizardFactory
    {
        private readonly IPack _superSpeedPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IAlreadyHaveKeyTextProvidersFactory _alreadyHaveKeyTextProvidersFactory;
        private readonly ILicenseChecker _superSpeedPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Used only to build each new SuperSpeedPackStateMachine.
        /// </summary>
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Passed through to the full wizard, where it decides whether the discount offer is shown;
        /// the discount offer and its text are still built on every CreateInstance call.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        public SuperSpeedPackSellingWizardFactory(IPack superSpeedPack, INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider, IKeyValidationTextProvider keyValidationTextProvider,
            IAlreadyHaveKeyTextProvidersFactory alreadyHaveKeyTextProvidersFactory,
            ILicenseChecker superSpeedPackLicenseChecker, INotifyDialogShower dialogShower, IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem, IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition, IPackOffersFactory packOffersFactory,
            IOfferDesignProvider offerDesignProvider, IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender, ICompatibilityChecker inAppCompatibilityChecker,
            IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem)
        {
            _superSpeedPack = superSpeedPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _alreadyHaveKeyTextProvidersFactory = alreadyHaveKeyTextProvidersFactory;
            _superSpeedPackLicenseChecker = superSpeedPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _packOffersFactory = packOffersFactory;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }

        public ISuperSpeedPackSellingWizard CreateInstance()
        {
            var packFormsTextProvider = new SuperSpeedPackFormsTextProvider();
            var packFeaturesTextProvider = new SuperSpeedPackFeaturesTextProvider();

            // Currency and offers are read once per call, so a created wizard keeps the prices and
            // currency that were current when it was built.
            Currency offerCurrency = _offerCurrencyProvider.GetCurrency();
            var offers = _packOffersFactory.GetSuperSpeedPackOffers(_subscriptionPricesProvider);
            // Direct cast: the injected subscription prices provider must also implement
            // IDiscountPriceProvider, or CreateInstance throws InvalidCastException before any
            // wizard exists.
            var discountPriceProvider = (IDiscountPriceProvider) _subscriptionPricesProvider;
            var discountOffer = _packOffersFactory.GetDiscountSuperSpeedPackOffers(discountPriceProvider);

            // The discount text combines the resource text, the discount value, the discount
            // offer's TotalPrice and the sign of the offer currency.
            var giraffeOfferTextProvider =
                new GiraffeOfferTextProvider(Resources.Monetization.CarambaForSuperSpeedPack, 
                    discountPriceProvider.GetDiscount(), discountOffer.TotalPrice, offerCurrency.ToCurrencySign());
            var discountOfferViewModelFactory =
                new DiscountOfferViewModelFactory(discountOffer, giraffeOfferTextProvider, packFormsTextProvider);

            // isPackBought is fixed to false here; the same packFormsTextProvider instance is
            // shared with the discount view-model factory.
            var packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider, 
                packFormsTextProvider, packFeaturesTextProvider, _offerDesignProvider,
                discountOfferViewModelFactory, offers, isPackBought: false);
            var packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);
            // Each wizard gets its own machine starting in Initial. The wizard subscribes its
            // handlers in its constructor, so a shared machine would drive the handlers of every
            // wizard attached to it.
            return new SuperSpeedPackSellingWizard(_superSpeedPack,
                _superSpeedPackLicenseChecker,
                new SuperSpeedPackStateMachine(_executor, SuperSpeedPackSellingState.Initial),
                packSaleUiService, _keyActivationStatisticsSender, 
                _analytics, _payPalPaymentSystem, _reactivateKeyService, _giraffeDisplayCondition,
                _offerAnalyticsSender, _discountOfferAnalyticsSender, _inAppCompatibilityChecker,
                _fastSpringPaymentSystem, _inAppFastSpringPaymentSystem);
        }

        public IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance()
        {
            // First() takes the first regular offer and throws InvalidOperationException if the
            // offers factory returns none.
            var offer = _packOffersFactory.GetSuperSpeedPackOffers(_subscriptionPricesProvider).First();
            var alreadyHaveKeyUiService = new AlreadyHaveKeyUiService(_navigator);
            var alreadyHaveKeyTextProvider =
                _alreadyHaveKeyTextProvidersFactory.Create(AlreadyHaveKeyTextProviderType.SuperSpeed);
            // No PayPal system, discount sender or state machine is passed; the card payment
            // systems, license checker and offer analytics sender are the same instances the full
            // wizard receives.
            return new OneClickToCheckoutSellingWizard(_superSpeedPack, offer,
                _fastSpringPaymentSystem, _inAppFastSpringPaymentSystem, _inAppCompatibilityChecker, alreadyHaveKeyUiService, alreadyHaveKeyTextProvider,
                _superSpeedPackLicenseChecker, _reactivateKeyService, _keyActivationStatisticsSender, _dialogShower, _offerAnalyticsSender);
        }
    }
}
