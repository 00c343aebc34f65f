/*
 * Builds a ready-to-use selling wizard for the infinite pack, with card and PayPal checkout.
 * CreateInstance reads the current one-year and unlimited prices and turns each into an Offer that
 * carries three bundled add-on products. Both offers go into a view-model factory that backs a new
 * UI service. That service, a new state machine and the injected services are then handed to the
 * wizard. Every created wizard shares the injected services, while its offers, text providers,
 * state machine and UI service are new on each call.
 */
using System.Linq;
using Analytics;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.InfinitePackWithStripe;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Wizards.InfinitePackWithStripe
{
	public class InfinitePackSellingWizardFactoryWithStripe : IInfinitePackSellingWizardFactoryWithStripe
	{
		private readonly IPack _infinitePack;
		private readonly INavigator _navigator;
		private readonly IPackTwoPricesProvider _packTwoPricesProvider;
		private readonly IKeyValidationTextProvider _keyValidationTextProvider;
		private readonly ILicenseChecker _infinitePackLicenseChecker;
		private readonly INotifyDialogShower _dialogShower;
		private readonly IExecutor _asyncExecutor;
		private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
	    private readonly IPaymentSystem _payPalPaymentSystem;
	    private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
	    private readonly IAnalytics _analytics;
	    private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
	    private readonly IOfferCurrencyProvider _offerCurrencyProvider;

	    /// <summary>
	    /// Dependencies are stored as given and nothing is null-checked here. The wizard calls
	    /// analytics and the statistics senders through null-conditional calls, but it uses the
	    /// other services directly.
	    /// </summary>
	    public InfinitePackSellingWizardFactoryWithStripe(
			IPack infinitePack,
			INavigator navigator,
			IPackTwoPricesProvider packTwoPricesProvider,
			IKeyValidationTextProvider keyValidationTextProvider,
			ILicenseChecker infinitePackLicenseChecker,
			INotifyDialogShower dialogShower,
			IExecutor asyncExecutor,
			IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IPaymentSystem payPalPaymentSystem,
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
            IAnalytics analytics,
            IWebPaymentAnalyticsSender paymentAnalyticsSender,
            IOfferCurrencyProvider offerCurrencyProvider
		    )
		{
			_infinitePack = infinitePack;
			_navigator = navigator;
			_packTwoPricesProvider = packTwoPricesProvider;
			_keyValidationTextProvider = keyValidationTextProvider;
			_infinitePackLicenseChecker = infinitePackLicenseChecker;
			_dialogShower = dialogShower;
			_asyncExecutor = asyncExecutor;
			_keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _analytics = analytics;
            _paymentAnalyticsSender = paymentAnalyticsSender;
	        _offerCurrencyProvider = offerCurrencyProvider;
	    }

		/// <summary>
		/// Each call yields a separate wizard whose state machine starts in Initial, so wizards
		/// never share selling progress. Prices and currency are read at call time, so a price
		/// change only reaches wizards created afterwards.
		/// </summary>
		public IInfinitePackSellingWizardWithStripe CreateInstance()
		{
			InfinitePackFormsTextProvider infinitePackFormsTextProvider = new InfinitePackFormsTextProvider();
            InfinitePackFeaturesTextProvider infinitePackFeaturesTextProvider = new InfinitePackFeaturesTextProvider();

            // Three add-on products are bundled with both offers at 0.5 each, 1.5 in total.
            IAdditionalOfferItem[] additionalOfferItems =
            {
                new AdditionalOfferItem(Products.VideoEditor, OfferType.Unlimited, 0.5m),
                new AdditionalOfferItem(Products.BannerCreator, OfferType.Unlimited, 0.5m),
                new AdditionalOfferItem(Products.VideoConverter, OfferType.Unlimited, 0.5m)
            };

            // The add-on total is subtracted so that the offer price plus its add-ons equals the
            // provider's price. For example, a one-year price of 39.95 gives an offer price of
            // 38.45. A provider price under 1.5 passes through as a negative offer price.
            decimal infinitePackOneYearPriceWithoutAdditionalProductsSum = _packTwoPricesProvider.GetOneYearPrice() - additionalOfferItems.Sum(x => x.Price);
            decimal infinitePackUnlimitedPriceWithoutAdditionalProductsSum = _packTwoPricesProvider.GetUnlimitedPrice() - additionalOfferItems.Sum(x => x.Price);
            // Both offers share one currency, fetched once per call.
            Currency offerCurrency = _offerCurrencyProvider.GetCurrency();

            // Both offers are marked PackType.Unlimited and differ in price, product and
            // OfferType. The wizard later uses OfferType to choose the PayPal click event.
            Offer fmp1YearOffer = new Offer(infinitePackOneYearPriceWithoutAdditionalProductsSum, Products.Fmp1Year, PackType.Unlimited, OfferType.Year, offerCurrency, null, 0, additionalOfferItems);
            Offer fmpUnlimitedOffer = new Offer(infinitePackUnlimitedPriceWithoutAdditionalProductsSum, Products.FmpUnlimited, PackType.Unlimited, OfferType.Unlimited, offerCurrency, null, 0, additionalOfferItems);

            PackViewModelsFactory packViewModelsFactory = new PackViewModelsFactory(
                _keyValidationTextProvider,
                infinitePackFormsTextProvider,
                infinitePackFeaturesTextProvider,
                new DefaultOfferDesignProvider(),
                DiscountOfferViewModelFactory.GetStub(),
                new[] { fmp1YearOffer, fmpUnlimitedOffer },
                false);

            // The machine stays in Initial until the wizard's Start or StartWithoutBarrier fires
            // the first trigger.
            InfinitePackStateMachineWithStripe stateMachine = new InfinitePackStateMachineWithStripe(_asyncExecutor, InfinitePackSellingStateWithStripe.Initial);
			IPackSaleUiService packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);

            // The wizard subscribes to the state machine and registers with the UI service inside
            // its constructor, so the returned object is already wired.
            return new InfinitePackSellingWizardWithStripe(
			    _infinitePack,
			    _infinitePackLicenseChecker,
			    stateMachine,
			    packSaleUiService,
			    _keyActivationStatisticsSender,
                _payPalPaymentSystem,
                _analytics,
                _stripeShoppingCartViewModelFactory,
                _paymentAnalyticsSender);
		}
	}
}
