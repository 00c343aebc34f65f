/*
 * Creates two kinds of super sale selling wizard from dependencies injected once. CreateInstance
 * fetches the pack offer, builds a view models factory and a UI service over it, and makes a new
 * state machine starting at Initial. It hands these to the state-machine wizard.
 * CreateOneClickToCheckoutInstance fetches an offer separately and builds a one-click checkout
 * wizard with an already-have-key UI service and a super sale text provider instead. The pack,
 * license checker and other services are shared by every wizard made here.
 */
using Monetization.Packs;
using Monetization.Packs.SuperSale;
using Common.DravotoDialogs;
using Monetization.Services;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Payments;
using Monetization.Services.ReactivateKey;
using Monetization.Services.SuperSale;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services.AnalyticsSenders;
using System.Globalization;

namespace Monetization.Wizards.SuperSale
{
	public class FvdSuperSalePackSellingWizardFactory : IFvdSuperSalePackSellingWizardFactory
	{
		private readonly IPack _superSalePack;
		private readonly INavigator _navigator;
		private readonly IKeyValidationTextProvider _keyValidationTextProvider;
		private readonly IAlreadyHaveKeyTextProvidersFactory _alreadyHaveKeyTextProvidersFactory;
		private readonly ILicenseChecker _licenseChecker;
		private readonly INotifyDialogShower _dialogShower;
		private readonly IExecutor _asyncExecutor;
		private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
		private readonly Analytics.IAnalytics _analytics;
		private readonly IUnlimitedPriceProvider _superSalePriceProvider;
		private readonly IPaymentSystem _payPalPaymentSystem;
		private readonly IPaymentSystem _fastSpringPaymentSystem;
		private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
		private readonly IReactivateKeyService _reactivateKeyService;
		private readonly ICompatibilityChecker _inAppCompatibilityChecker;
		private readonly IPackOffersFactory _packOffersFactory;
		private readonly IOfferCurrencyProvider _offerCurrencyProvider;
		private readonly IOfferAnalyticsSender _offerAnalyticsSender;
		private readonly Model.FVC.SuperSalePacksSetModel _superSalePackSetModel;
		private readonly CultureInfo _cultureInfo;

		/// <summary>
		/// Three IPaymentSystem parameters sit side by side, so only position tells PayPal, web
		/// FastSpring and in-app FastSpring apart. A swapped argument still compiles.
		/// </summary>
		public FvdSuperSalePackSellingWizardFactory(IPack superSalePack, INavigator navigator, IKeyValidationTextProvider keyValidationTextProvider,
			IAlreadyHaveKeyTextProvidersFactory alreadyHaveKeyTextProvidersFactory, ILicenseChecker licenseChecker,
			INotifyDialogShower dialogShower, IExecutor asyncExecutor, IKeyActivationStatisticsSender keyActivationStatisticsSender, Analytics.IAnalytics analytics,
			IUnlimitedPriceProvider superSalePriceProvider, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem, IReactivateKeyService reactivateKeyService, ICompatibilityChecker inAppCompatibilityChecker,
			IPackOffersFactory packOffersFactory, IOfferCurrencyProvider offerCurrencyProvider, IOfferAnalyticsSender offerAnalyticsSender, Model.FVC.SuperSalePacksSetModel superSalePackSetModel, 
			CultureInfo cultureInfo)
		{ 
			_superSalePack = superSalePack;
			_navigator = navigator;
			_keyValidationTextProvider = keyValidationTextProvider;
			_alreadyHaveKeyTextProvidersFactory = alreadyHaveKeyTextProvidersFactory;
			_licenseChecker = licenseChecker;
			_dialogShower = dialogShower;
			_asyncExecutor = asyncExecutor;
			_keyActivationStatisticsSender = keyActivationStatisticsSender;
			_analytics = analytics;
			_superSalePriceProvider = superSalePriceProvider;
			_payPalPaymentSystem = payPalPaymentSystem;
			_fastSpringPaymentSystem = fastSpringPaymentSystem;
			_inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
			_reactivateKeyService = reactivateKeyService;
			_inAppCompatibilityChecker = inAppCompatibilityChecker;
			_packOffersFactory = packOffersFactory;
			_offerCurrencyProvider = offerCurrencyProvider;
			_offerAnalyticsSender = offerAnalyticsSender;
			_superSalePackSetModel = superSalePackSetModel;
			_cultureInfo = cultureInfo;
		}

		public IFvdSuperSalePackSellingWizard CreateInstance() {
			// This wizard is not given the offer directly. It receives offers only as arguments to
			// HandlePayWithPayPal and HandlePayWithCard, which come from the view models built
			// over this offer.
			var offer = _packOffersFactory.GetSuperSalePackOffer(_superSalePriceProvider);

			var viewModelsFactory = new SuperSalePackViewModelsFactory(_keyValidationTextProvider,
				new SuperSalePackFormsTextProvider(), offer, _offerCurrencyProvider, _superSalePackSetModel, _cultureInfo, false);

			// A fresh state machine per wizard, starting at Initial, so separately created wizards
			// do not share state.
			var stateMachine = new FvdSuperSalePackStateMachine(_asyncExecutor, FvdSuperSalePackSellingState.Initial);
			var packUiService = new FvdSuperSalePackUiService(viewModelsFactory, _navigator, _dialogShower);

			// The order of the three payment systems, PayPal, then web FastSpring, then in-app
			// FastSpring, must match the wizard constructor, because their shared type lets a swap
			// compile.
			return new FvdSuperSalePackSellingWizard(_superSalePack, _licenseChecker, stateMachine, 
                packUiService, _keyActivationStatisticsSender, _analytics, _payPalPaymentSystem, _fastSpringPaymentSystem, _inAppFastSpringPaymentSystem, _reactivateKeyService, _inAppCompatibilityChecker, _offerAnalyticsSender);
		}

        public IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance()
        {
            // No state machine is built for this wizard, and PayPal is not passed. It is given
            // only the web and in-app FastSpring systems together with the same compatibility
            // checker that CreateInstance's wizard uses to choose between them.
            var offer = _packOffersFactory.GetSuperSalePackOffer(_superSalePriceProvider);
            // The text provider is selected by the SuperSale type. A new AlreadyHaveKeyUiService
            // over the navigator is created for each wizard below.
            var alreadyHaveKeyTextProvider = _alreadyHaveKeyTextProvidersFactory.Create(AlreadyHaveKeyTextProviderType.SuperSale);
            
            return new OneClickToCheckoutSellingWizard(_superSalePack, offer, _fastSpringPaymentSystem, _inAppFastSpringPaymentSystem, _inAppCompatibilityChecker,
                new AlreadyHaveKeyUiService(_navigator), alreadyHaveKeyTextProvider, _licenseChecker, _reactivateKeyService, _keyActivationStatisticsSender, _dialogShower, _offerAnalyticsSender);
        }
    }
}
