/*
 * Builds ready-to-use subtitles pack sale wizards. The constructor keeps services that every
 * wizard shares. Each CreateInstance call builds the per-wizard parts: text providers, the regular
 * and discount offers, the discount view model factory, the UI service and a new state machine.
 * These are passed into a new SubtitlesPackSellingWizard along with the shared services. Each
 * returned wizard therefore has its own state machine and session id but uses the same payment,
 * analytics and license objects.
 */
using Analytics;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Subtitles;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Resources;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Wizards.Subtitles
{
  public class SubtitlesPackSellingWizardFactory : ISubtitlesPackSellingWizardFactory
  {
    private readonly IPack _subtitlesPack;
    private readonly INavigator _navigator;
    private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
    private readonly IOfferCurrencyProvider _offerCurrencyProvider;
    private readonly IKeyValidationTextProvider _keyValidationTextProvider;
    private readonly ILicenseChecker _subtitlesPackLicenseChecker;
    private readonly INotifyDialogShower _dialogShower;
    private readonly IExecutor _executor;
    private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
    private readonly IAnalytics _analytics;
    private readonly IPaymentSystem _payPalPaymentSystem;
    private readonly IReactivateKeyService _reactivateKeyService;
    private readonly IBusinessFeature _giraffeDisplayCondition;
    private readonly IPackOffersFactory _packOffersFactory;
    private readonly IOfferDesignProvider _offerDesignProvider;
    private readonly IOfferAnalyticsSender _offerAnalyticsSender;
    private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
    private readonly ICompatibilityChecker _inAppCompatibilityChecker;
    private readonly IPaymentSystem _fastSpringPaymentSystem;
    private readonly IPaymentSystem _inAppFastspringPaymentSystem;

    public SubtitlesPackSellingWizardFactory(IPack subtitlesPack,
                                             INavigator navigator,
                                             ISubscriptionPricesProvider subscriptionPricesProvider,
                                             IOfferCurrencyProvider offerCurrencyProvider,
                                             IKeyValidationTextProvider keyValidationTextProvider,
                                             ILicenseChecker subtitlesPackLicenseChecker,
                                             INotifyDialogShower dialogShower,
                                             IExecutor executor,
                                             IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                             IAnalytics analytics,
                                             IPaymentSystem payPalPaymentSystem,
                                             IReactivateKeyService reactivateKeyService,
                                             IBusinessFeature giraffeDisplayCondition,
                                             IPackOffersFactory packOffersFactory,
                                             IOfferDesignProvider offerDesignProvider,
                                             IOfferAnalyticsSender offerAnalyticsSender,
                                             IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
                                             ICompatibilityChecker inAppCompatibilityChecker,
                                             IPaymentSystem fastSpringPaymentSystem,
                                             IPaymentSystem inAppFastspringPaymentSystem)
    {
      _subtitlesPack = subtitlesPack;
      _navigator = navigator;
      _subscriptionPricesProvider = subscriptionPricesProvider;
      _offerCurrencyProvider = offerCurrencyProvider;
      _keyValidationTextProvider = keyValidationTextProvider;
      _subtitlesPackLicenseChecker = subtitlesPackLicenseChecker;
      _dialogShower = dialogShower;
      _executor = executor;
      _keyActivationStatisticsSender = keyActivationStatisticsSender;
      _analytics = analytics;
      _payPalPaymentSystem = payPalPaymentSystem;
      _reactivateKeyService = reactivateKeyService;
      _giraffeDisplayCondition = giraffeDisplayCondition;
      _packOffersFactory = packOffersFactory;
      _offerDesignProvider = offerDesignProvider;
      _offerAnalyticsSender = offerAnalyticsSender;
      _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
      _inAppCompatibilityChecker = inAppCompatibilityChecker;
      _fastSpringPaymentSystem = fastSpringPaymentSystem;
      _inAppFastspringPaymentSystem = inAppFastspringPaymentSystem;
    }

    /// <summary>
    /// purchaseFormSource is not used here. It is only passed to the wizard, where it picks which
    /// show-wizard analytics event is sent.
    /// </summary>
    public ISubtitlesPackSellingWizard CreateInstance(SubtitlesPackPurchaseFormSource purchaseFormSource)
    {
      var packFormsTextProvider = new SubtitlesPackFormsTextProvider();
      var packFeaturesTextProvider = new SubtitlesPackFeaturesTextProvider();
      // The currency is read once per call and only feeds the currency sign in the discount text.
      var currency = _offerCurrencyProvider.GetCurrency();
      // Regular offers are built from the subscription prices provider.
      var subscriptionOffers = _packOffersFactory.GetSubtitlesPackOffers(_subscriptionPricesProvider);

      // The prices provider must also implement IDiscountPriceProvider. If it does not, this cast
      // throws InvalidCastException on every CreateInstance call.
      var discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
      var discountOffer = _packOffersFactory.GetDiscountSubtitlesPackOffers(discountPriceProvider);
      // The discount text is built from a resource string, the discount value, the discount
      // offer's total price and the currency sign. This ties the displayed price to the same offer
      // object the view models receive.
      var giraffeOfferTextProvider = new GiraffeOfferTextProvider(Resources.Monetization.CarambaForSubtitlesPack,
                                                                   discountPriceProvider.GetDiscount(),
                                                                   discountOffer.TotalPrice,
                                                                   currency.ToCurrencySign());
      // The same packFormsTextProvider instance is given both to this factory and to the view
      // model factory below.
      var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(discountOffer, giraffeOfferTextProvider, packFormsTextProvider);

      var packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider,
                                                            packFormsTextProvider,
                                                            packFeaturesTextProvider,
                                                            _offerDesignProvider,
                                                            discountOfferViewModelFactory,
                                                            subscriptionOffers,
                                                            false);
      // A new UI service is built for each wizard, and the wizard constructor calls
      // InitializeViewModels on it. Sharing one service between wizards would let a later wizard
      // re-initialize the view models of an earlier one.
      var subtitlesPackUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);
      // Each wizard gets its own SubtitlesPackStateMachine, which shares only _executor. The
      // wizard subscribes handlers to the machine and never removes them, so one machine reused
      // across wizards would drive all of them at once.
      return new SubtitlesPackSellingWizard(_subtitlesPack,
                                            _subtitlesPackLicenseChecker,
                                            new SubtitlesPackStateMachine(_executor),
                                            subtitlesPackUiService,
                                            _keyActivationStatisticsSender,
                                            _analytics,
                                            _payPalPaymentSystem,
                                            _reactivateKeyService,
                                            _giraffeDisplayCondition,
                                            purchaseFormSource,
                                            _offerAnalyticsSender,
                                            _discountOfferAnalyticsSender,
                                            _inAppCompatibilityChecker,
                                            _fastSpringPaymentSystem,
                                            _inAppFastspringPaymentSystem);
    }
  }
}
