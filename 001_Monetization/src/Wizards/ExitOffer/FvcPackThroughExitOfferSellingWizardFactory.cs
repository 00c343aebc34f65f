/*
 * Builds a new exit-offer selling wizard for the pack each time CreateInstance is called. The
 * constructor only stores shared collaborators. CreateInstance then makes the per-wizard parts: a
 * text provider bound to the currency read at that moment, a one-element offer list holding the
 * pack-through exit offer, a view-models factory over that list, and a UI service over the view
 * models. These are combined with a new state machine that starts in Initial. The stored services,
 * including the four payment systems, are handed to every wizard unchanged, so those instances are
 * shared by all wizards this factory creates.
 */
using System.Collections.Generic;
using Analytics;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.ExitOffer;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;

namespace Monetization.Wizards.ExitOffer {
    /// <summary>
    /// Factory for FvcPackThroughExitOfferSellingWizard: every call to CreateInstance returns a
    /// separate wizard with its own state machine and UI service, while the injected services are
    /// reused across calls.
    /// </summary>
    public class FvcPackThroughExitOfferSellingWizardFactory: IPackThroughExitOfferSellingWizardFactory {
        private readonly IPack _pack;
        private readonly IAnalytics _analytics;
        private readonly INavigator _navigator;
        private readonly IUnlimitedPriceProvider _unlimitedPriceProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _premiumPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        /// <summary>
        /// The four payment systems all share the IPaymentSystem type, so only their parameter
        /// position tells them apart. The compiler cannot catch a swapped argument here or in
        /// CreateInstance.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _inAppFastspringPaymentSystem;
        private readonly IPaymentSystem _paddlePaymentSystem;
        private readonly IPaymentSystem _inAppPaddlePaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;
        private readonly IInAppSuccessfulPaymentDetector _inAppSuccessfulPaymentDetector;
        private readonly IAutoActivationService _autoActivationService;

        /// <summary>
        /// Only stores references, with no checks and no work. Currency and offers are not read
        /// here but on each CreateInstance call, so they reflect the providers' values at wizard
        /// creation time.
        /// </summary>
        public FvcPackThroughExitOfferSellingWizardFactory(IPack pack,
                                                           IAnalytics analytics,
                                                           INavigator navigator,
                                                           IUnlimitedPriceProvider unlimitedPriceProvider,
                                                           IOfferCurrencyProvider offerCurrencyProvider,
                                                           IKeyValidationTextProvider keyValidationTextProvider,
                                                           ILicenseChecker premiumPackLicenseChecker,
                                                           INotifyDialogShower dialogShower,
                                                           IExecutor executor,
                                                           IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                                           IPaymentSystem payPalPaymentSystem,
                                                           IPaymentSystem inAppFastspringPaymentSystem,
                                                           IPaymentSystem paddlePaymentSystem,
                                                           IPaymentSystem inAppPaddlePaymentSystem,
                                                           IReactivateKeyService reactivateKeyService,
                                                           IExitOfferEventsFactory exitOfferEventsFactory,
                                                           ICompatibilityChecker inAppCompatibilityChecker,
                                                           IPackOffersFactory packOffersFactory,
                                                           IExtendablePaymentParametersBuilder paymentParametersBuilder,
                                                           IInAppSuccessfulPaymentDetector inAppSuccessfulPaymentDetector,
                                                           IAutoActivationService autoActivationService) {
            _pack = pack;
            _analytics = analytics;
            _navigator = navigator;
            _unlimitedPriceProvider = unlimitedPriceProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _premiumPackLicenseChecker = premiumPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _inAppFastspringPaymentSystem = inAppFastspringPaymentSystem;
            _paddlePaymentSystem = paddlePaymentSystem;
            _inAppPaddlePaymentSystem = inAppPaddlePaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _exitOfferEventsFactory = exitOfferEventsFactory;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _packOffersFactory = packOffersFactory;
            _paymentParametersBuilder = paymentParametersBuilder;
            _inAppSuccessfulPaymentDetector = inAppSuccessfulPaymentDetector;
            _autoActivationService = autoActivationService;
        }

        public IPackThroughExitOfferSellingWizard CreateInstance() {
            // Currency is queried on every call, so two wizards created at different times can
            // show different currencies.
            var exitOfferTextProvider = new ExitOfferTextProvider(_offerCurrencyProvider.GetCurrency());
            // The exit offer is priced through the unlimited price provider. It is built fresh per
            // wizard instead of being cached in the factory.
            var exitOffer = _packOffersFactory.GetPackThroughExitOffer(_unlimitedPriceProvider);
            // The view-models factory gets a list with exactly one offer, the exit offer built
            // above.
            var exitOffers = new List<IOffer> { exitOffer };
            var exitOfferViewModelsFactory = new ExitOfferViewModelsFactory(_keyValidationTextProvider,
                                                                            exitOfferTextProvider,
                                                                            exitOffers,
                                                                            false);

            // The UI service ties the per-wizard view models to the shared navigator and dialog
            // shower. The wizard drives the screens through this service.
            var packSaleUiService = new ExitOfferSaleUiService(exitOfferViewModelsFactory,
                                                               _navigator,
                                                               _dialogShower);
            // A new ExitOfferSaleStateMachine starting at ExitOfferSellingState.Initial is created
            // for each wizard, so wizards never share flow state. The payment systems are passed
            // in the same order as the constructor received them (PayPal, in-app Fastspring,
            // Paddle, in-app Paddle), and that order must match the wizard constructor's
            // parameters.
            return new FvcPackThroughExitOfferSellingWizard(_pack,
                                                            _analytics,
                                                            _premiumPackLicenseChecker,
                                                            new ExitOfferSaleStateMachine(_executor, ExitOfferSellingState.Initial),
                                                            packSaleUiService,
                                                            _keyActivationStatisticsSender,
                                                            _payPalPaymentSystem,
                                                            _inAppFastspringPaymentSystem,
                                                            _paddlePaymentSystem,
                                                            _inAppPaddlePaymentSystem,
                                                            _inAppCompatibilityChecker,
                                                            _reactivateKeyService,
                                                            _exitOfferEventsFactory,
                                                            _paymentParametersBuilder,
                                                            _inAppSuccessfulPaymentDetector,
                                                            _autoActivationService);
        }
    }
}
