/*
 * Builds a new remove-branding selling wizard for a given purchase form source. It holds the
 * long-lived services that every wizard shares, and creates the per-wizard parts on each
 * CreateInstance call: text providers, regular and discount offers, view-model factories, the pack
 * sale UI service and a state machine starting in Initial. The injected services are passed
 * straight through to the wizard, so wizards created by one factory share payment systems,
 * analytics and the payment parameters builder.
 */
using System.Collections.Generic;
using Analytics;
using Analytics.Events.FVC;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Common.Features;
using Monetization.Packs;
using Monetization.Packs.RemoveBranding;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services.DesignProviders;
using Monetization.Resources;

namespace Monetization.Wizards.RemoveBranding
{
    /// <summary>
    /// Holds only injected dependencies and keeps no state between CreateInstance calls apart from
    /// those shared services.
    /// </summary>
    public class RemoveBrandingPackSellingWizardFactory : IRemoveBrandingPackSellingWizardFactory
    {
        private readonly IPack _removeBrandingPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _removeBrandingPackLicenseChecker;
        private readonly INotifyDialogShower _packActivationNotifyDialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;

        public RemoveBrandingPackSellingWizardFactory(
            IPack removeBrandingPack,
            INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker removeBrandingPackLicenseChecker,
            INotifyDialogShower packActivationNotifyDialogShower,
            IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IPackOffersFactory packOffersFactory,
            IPaymentParametersBuilder paymentParametersBuilder,
            IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            ICompatibilityChecker inAppCompatibilityChecker,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem)
        {
            _removeBrandingPack = removeBrandingPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _removeBrandingPackLicenseChecker = removeBrandingPackLicenseChecker;
            _packActivationNotifyDialogShower = packActivationNotifyDialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _packOffersFactory = packOffersFactory;
            _paymentParametersBuilder = paymentParametersBuilder;
            _offerDesignProvider = offerDesignProvider;
        }

        /// <summary>
        /// Each call returns an independent wizard with its own state machine and UI service, so
        /// two wizards created here do not share flow state.
        /// </summary>
        public IRemoveBrandingPackSellingWizard CreateInstance(RemoveBrandingPackPurchaseFormSource purchaseFormSource)
        {
            var removeBrandingPackTextProvidersFactory = new RemoveBrandingPackTextProvidersFactory();
            IPackFormsTextProvider packFormsTextProvider = removeBrandingPackTextProvidersFactory.CreatePackFormsTextProvider();
            IPackFeaturesTextProvider packFeaturesTextProvider = removeBrandingPackTextProvidersFactory.CreatePackFeaturesTextProvider();
            // The currency is read once per wizard and turned into a sign only for the discount
            // offer text; the regular offers get their prices from the subscription prices
            // provider.
            var currency = _offerCurrencyProvider.GetCurrency();
            IEnumerable<IOffer> offers = _packOffersFactory.GetRemoveBrandingPackOffers(_subscriptionPricesProvider);

            // Direct cast: the subscription prices provider must also implement
            // IDiscountPriceProvider, or this throws InvalidCastException. The same object then
            // supplies both regular and discount prices.
            var discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            IOffer discountOffer = _packOffersFactory.GetDiscountRemoveBrandingPackOffers(discountPriceProvider);

            // The discount text combines a resource string, the discount value, the discount
            // offer's total price and the currency sign.
            var discountOfferTextProvider = new GiraffeOfferTextProvider(
                Monetization.Resources.Monetization.CarambaForRemoveBrandingPack,
                discountPriceProvider.GetDiscount(),
                discountOffer.TotalPrice,
                currency.ToCurrencySign());
            // The discount view-model factory is nested into the pack view-model factory, so the
            // one UI service can show both the regular and the discount offer.
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(discountOffer, discountOfferTextProvider, packFormsTextProvider);
            var packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider, packFormsTextProvider, packFeaturesTextProvider, _offerDesignProvider, discountOfferViewModelFactory, offers, false);
            // The UI service gets the navigator and the activation notify dialog shower, so views
            // are opened and notifications shown through these shared services.
            IPackSaleUiService packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _packActivationNotifyDialogShower);
            // The wizard is created with a new state machine that starts in Initial, so it does
            // nothing until Start fires the first trigger.
            return new RemoveBrandingPackSellingWizard(
                _removeBrandingPack,
                _removeBrandingPackLicenseChecker,
                new RemoveBrandingPackStateMachine(_executor, RemoveBrandingPackSellingState.Initial),
                packSaleUiService,
                _keyActivationStatisticsSender,
                _analytics,
                _payPalPaymentSystem,
                _reactivateKeyService,
                _giraffeDisplayCondition,
                _paymentParametersBuilder,
                purchaseFormSource,
                _offerAnalyticsSender,
                _discountOfferAnalyticsSender,
                _inAppCompatibilityChecker,
                _fastSpringPaymentSystem,
                _inAppFastSpringPaymentSystem);
        }
    }
}
