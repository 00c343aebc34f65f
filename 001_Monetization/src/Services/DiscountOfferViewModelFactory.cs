/*
 * Creates discount offer view models from one offer and its text providers, each with a fixed
 * countdown. Every call makes a new view model that shares the same offer, providers and span.
 */
using System;
using Monetization.Payments;
using Monetization.Services.TextProviders;
using Monetization.ViewModels;

namespace Monetization.Services
{
    public class DiscountOfferViewModelFactory : IDiscountOfferViewModelFactory
    {
        /// <summary>
        /// The same 15-minute span is handed to every view model this factory creates.
        /// </summary>
        private static readonly TimeSpan CountdownTime = TimeSpan.FromMinutes(15);

        private readonly IOffer _offer;
        private readonly IDiscountOfferTextProvider _textProvider;
        private readonly IPaymentsButtonTextProvider _buttonTextProvider;

        public DiscountOfferViewModelFactory(IOffer offer, IDiscountOfferTextProvider textProvider,
            IPaymentsButtonTextProvider buttonTextProvider)
        {
            _offer = offer;
            _textProvider = textProvider;
            _buttonTextProvider = buttonTextProvider;
        }

        /// <summary>
        /// For packs with no discount offer: its view model holds no offer and no texts.
        /// </summary>
        public static IDiscountOfferViewModelFactory GetStub()
        {
            return new DiscountOfferViewModelFactory(null, null, null);
        }

        public IDiscountOfferViewModel CreateDiscountOfferViewModel()
        {
            // The stored offer and providers are passed on unchanged, including the null ones from
            // the stub factory.
            return new DiscountOfferViewModel(_offer, _textProvider, _buttonTextProvider, CountdownTime);
        }
    }
}
