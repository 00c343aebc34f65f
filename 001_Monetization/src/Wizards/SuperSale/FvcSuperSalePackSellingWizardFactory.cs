/*
 * Builds a new super sale selling wizard on each CreateInstance call from dependencies injected
 * once through the constructor. The pack offer comes from the offers factory with the super sale
 * price provider. That one offer instance then goes both into the view models factory that feeds
 * the forms and into the wizard, so both work from the same call. Each wizard gets its own state
 * machine, started at Initial, and its own UI service, while the other services are shared by
 * every wizard this factory creates.
 */
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.SuperSale;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.SuperSale;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;
using System.Globalization;

namespace Monetization.Wizards.SuperSale {
	public class FvcSuperSalePackSellingWizardFactory : IFvcSuperSalePackSellingWizardFactory {
		private readonly IPack _superSalePack;
		private readonly INavigator _navigator;
		private readonly IKeyValidationTextProvider _keyValidationTextProvider;
		private readonly ILicenseChecker _licenseChecker;
		private readonly INotifyDialogShower _dialogShower;
		private readonly IExecutor _asyncExecutor;
		private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
		private readonly Analytics.IAnalytics _analytics;
		private readonly IUnlimitedPriceProvider _superSalePriceProvider;
		private readonly IPaymentSystem _payPalPaymentSystem;
		private readonly IPaymentSystem _fastSpringPaymentSystem;
		private readonly IPaymentSystem _inAppFastSpring;
		private readonly IReactivateKeyService _reactivateKeyService;
		private readonly IPackOffersFactory _packOffersFactory;
		private readonly IOfferCurrencyProvider _offerCurrencyProvider;
		private readonly IOfferAnalyticsSender _offerAnalyticsSender;
		private readonly Model.FVC.SuperSalePacksSetModel _superSalePackSetModel;
		private readonly CultureInfo _cultureInfo;
		private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
		private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
		private readonly IPaymentParametersBuilder _paymentParametersBuilder;
		private readonly ICompatibilityChecker _inAppCompatibilityChecker;

		/// <summary>
		/// payPalPaymentSystem, fastSpringPaymentSystem and inAppFastSpring share one interface
		/// type, so only their position tells them apart. Swapping two of them at the call site
		/// still compiles but routes payments to the other system.
		/// </summary>
		public FvcSuperSalePackSellingWizardFactory(IPack superSalePack, INavigator navigator, IKeyValidationTextProvider keyValidationTextProvider, ILicenseChecker licenseChecker, INotifyDialogShower dialogShower, IExecutor asyncExecutor, IKeyActivationStatisticsSender keyActivationStatisticsSender, Analytics.IAnalytics analytics, IUnlimitedPriceProvider superSalePriceProvider, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpring, ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService, IPackOffersFactory packOffersFactory, IOfferCurrencyProvider offerCurrencyProvider, IOfferAnalyticsSender offerAnalyticsSender, Model.FVC.SuperSalePacksSetModel superSalePackSetModel, CultureInfo cultureInfo, IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory, IWebPaymentAnalyticsSender paymentAnalyticsSender, IPaymentParametersBuilder paymentParametersBuilder) {
			_superSalePack = superSalePack;
			_navigator = navigator;
			_keyValidationTextProvider = keyValidationTextProvider;
			_licenseChecker = licenseChecker;
			_dialogShower = dialogShower;
			_asyncExecutor = asyncExecutor;
			_keyActivationStatisticsSender = keyActivationStatisticsSender;
			_analytics = analytics;
			_superSalePriceProvider = superSalePriceProvider;
			_payPalPaymentSystem = payPalPaymentSystem;
			_fastSpringPaymentSystem = fastSpringPaymentSystem;
			_inAppFastSpring = inAppFastSpring;
			_reactivateKeyService = reactivateKeyService;
			_packOffersFactory = packOffersFactory;
			_offerCurrencyProvider = offerCurrencyProvider;
			_offerAnalyticsSender = offerAnalyticsSender;
			_superSalePackSetModel = superSalePackSetModel;
			_cultureInfo = cultureInfo;
			_stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
			_paymentAnalyticsSender = paymentAnalyticsSender;
			_paymentParametersBuilder = paymentParametersBuilder;
			_inAppCompatibilityChecker = inAppCompatibilityChecker;
		}

		public IFvcSuperSalePackSellingWizard CreateInstance() {
			// Fetched again on each call rather than cached in the factory, so a wizard made later
			// gets whatever the price provider yields at that moment.
			var offer = _packOffersFactory.GetSuperSalePackOffer(_superSalePriceProvider);

			var viewModelsFactory = new SuperSalePackViewModelsFactory(_keyValidationTextProvider,
				new SuperSalePackFormsTextProvider(), offer, _offerCurrencyProvider, _superSalePackSetModel, _cultureInfo, false);

			// Each wizard owns its own state machine beginning at Initial; if wizards shared one,
			// triggers from one wizard would move another's state.
			var stateMachine = new FvcSuperSalePackStateMachine(_asyncExecutor, FvcSuperSalePackSellingState.Initial);
			// Built over the view models factory above, so the forms it opens show the offer
			// fetched in this call.
			var packUiService = new FvcSuperSalePackUiService(viewModelsFactory, _navigator, _dialogShower);

			// Arguments are positional and two of them share the IPaymentSystem type, so their
			// order must match the wizard constructor. The offer passed last is the same instance
			// the view models factory holds.
			return new FvcSuperSalePackSellingWizard(_superSalePack, _licenseChecker, stateMachine,
				packUiService, _keyActivationStatisticsSender, _analytics, _fastSpringPaymentSystem, _inAppFastSpring, _inAppCompatibilityChecker, _reactivateKeyService,
				_paymentAnalyticsSender, offer);
		}
	}
}
