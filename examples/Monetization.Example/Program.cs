/*
 * Runs the Monetization library end to end against console-only host services: it lists the Gold
 * pack offers built from fixed prices, then sends the first offer through two payment systems, and
 * then drives the Gold pack selling wizard. The Host object fills most service roles at once and
 * records the last view model it was asked to show. The steps after wizard.Start read that
 * recorded view model, so they only work once Start has shown one through Host.Show.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Analytics;
using Common.DravotoDialogs;
using Common.Features;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Common.Tools.Web;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.Gold;

namespace Monetization.Example
{
    /// <summary>
    /// Plays the host's part: hands the library its prices, executor, URL opener and analytics,
    /// then sells the Gold pack through its wizard.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // One HostPrices instance serves as every price and currency provider, so all offers
            // and payment links use the same fixed USD figures.
            var pricesProvider = new HostPrices();
            var offers = new PackOffersFactory(pricesProvider).GetGoldPackOffers(pricesProvider);
            IOffer firstOffer = null;
            // The loop prints every offer but keeps only the first one, because ?? assigns
            // firstOffer only while it is still null. If the sequence is empty, firstOffer stays
            // null when it reaches PaymentInfo.
            foreach (var offer in offers)
            {
                firstOffer = firstOffer ?? offer;
                Console.WriteLine("Offer: {0} {1} {2} {3}", offer.Product, offer.Type, offer.TotalPrice, offer.Currency.ToCurrencyCode());
            }

            var host = new Host();
            // A new Guid is made on each run, and the same PaymentInfo goes to both payment
            // systems below.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), firstOffer);
            var fastSpringLinkGenerator = new FvcFastSpringLinkGenerator("US", host, new DirectContextualCommerceUriProvider(host));
            // The host has one checkout: FastSpring takes the PayPal, card and in-app payments.
            var fastSpring = new FastSpringSystem(host, host, fastSpringLinkGenerator, host);
            fastSpring.Pay(paymentInfo);
            var paddleLinkGenerator = new PaddleLinkGenerator("US", host, host, host, new HttpClient(), pricesProvider);
            new PaddlePaymentSystem(paddleLinkGenerator, host, host, host).Pay(paymentInfo);

            // The fastSpring instance is passed in three roles and Host in most of the others. The
            // wizard is created for the FromMenu purchase source.
            var wizard = new GoldPackSellingWizardFactory(new HostPack(), host, pricesProvider, pricesProvider, host,
                new RefusingLicenseChecker(), host, host, null, host, fastSpring, host, host, host,
                new PackOffersFactory(pricesProvider), host, new DefaultOfferDesignProvider(), host, host, host, fastSpring,
                fastSpring).CreateInstance(GoldPackPurchaseFormSource.FromMenu);
            wizard.Completed += () => Console.WriteLine("Gold pack sale completed");
            // Host.Show stores each view model it receives in Shown. The lines after this one
            // therefore depend on Start having shown one; otherwise Shown is null and they throw.
            wizard.Start();
            host.Shown.OfferViewModel.PayWithCardCommand.Execute(null);
            // The factory was given RefusingLicenseChecker, which rejects every key. If the view
            // model validates the key through that checker, CanAcceptKey is false for this key.
            host.Shown.EnterKeyViewModel.Key = "GOLD-1234";
            Console.WriteLine("Key {0} accepted: {1} ({2})", host.Shown.EnterKeyViewModel.Key,
                host.Shown.EnterKeyViewModel.KeyValidationResult.CanAcceptKey, host.Shown.EnterKeyViewModel.Text);
            host.Shown.CloseCommand.Execute(null);
            host.Shown.CloseCommand.Execute(null);
        }

        /// <summary>
        /// A single object stands in for every host service. Most members only print to the console
        /// or return fixed answers: the Staging environment, no key reactivation, applicable but
        /// not compatible.
        /// </summary>
        private class Host : IExecutor, IUrlOpener, IWebPaymentAnalyticsSender, IEnvironmentProvider, IAnalytics, INavigator,
            INotifyDialogShower, IKeyValidationTextProvider, IReactivateKeyService, IReferralSystemService, IBusinessFeature,
            IPaymentParametersBuilder, IOfferAnalyticsSender, IDiscountOfferAnalyticsSender, ICompatibilityChecker
        {
            /// <summary>
            /// Only parameter names are kept; values are printed and then discarded. Setting the
            /// same name twice leaves one entry, and removing a name that is absent does nothing.
            /// </summary>
            private readonly HashSet<string> _parameters = new HashSet<string>();

            public IPackStateViewModel Shown { get; private set; }

            /// <summary>
            /// The action runs at once on the calling thread, so work the library hands to the
            /// executor finishes before Execute returns.
            /// </summary>
            public void Execute(Action action) => action();
            public void OpenUrl(Uri url) => Console.WriteLine("Opening " + url);
            public void Send(Guid paymentSessionId) => Console.WriteLine("Payment session " + paymentSessionId);
            public ApplicationEnvironment GetEnvironment() => ApplicationEnvironment.Staging;
            public void HandleEvent(IEvent analyticsEvent) => Console.WriteLine("Event " + analyticsEvent.GetType().Name);
            public void Show(object viewModel)
            {
                // The cast throws InvalidCastException for any view model that does not implement
                // IPackStateViewModel.
                Shown = (IPackStateViewModel)viewModel;
                Console.WriteLine("Showing {0}: {1}", Shown.Title, Shown.DiscountOfferViewModel.IsVisible ? "discount offer" : "offer");
            }
            public void Close(object viewModel) => Console.WriteLine("Closing " + viewModel.GetType().Name);
            public void Show() => Console.WriteLine("Success dialog");
            public string KeyInstructionsText => "Enter your key";
            public string ThankYouText => "Thank you!";
            public string IllegalKeyText => "This key is not valid";
            public string HasAlreadyBeenActivatedText => "This key has already been activated";
            public string HasAlreadyInstalledOnCurrentPcText => "This key is already installed on this PC";
            public string UnsuccessfulCaseHandlingInstructionsText => "Write to support";
            public string EnterKeyOrEmailText => "Enter your key or e-mail";
            public string KeyHasExpiredText => "This key has expired";
            public bool TryReactivateKey(string key) => false;
            public void HandleKeyValidationResult(KeyValidationResult keyValidationResult) { }
            public void NavigateToReferralPage() => Console.WriteLine("Referral page");
            public bool IsApplicable() => true;
            public bool IsCompatible() => false;
            public bool IsExistsAdditionalParameter(string name) => _parameters.Contains(name);

            public void SetAdditionalParameter(string name, string value)
            {
                _parameters.Add(name);
                Console.WriteLine("Parameter {0} = {1}", name, value);
            }

            public void RemoveAdditionalParameter(string name)
            {
                _parameters.Remove(name);
                Console.WriteLine("Parameter {0} removed", name);
            }
            /// <summary>
            /// These four offer analytics calls do nothing. Only events passed to HandleEvent get
            /// printed.
            /// </summary>
            public void SendShowOfferEvent(string packName, string source = null) { }
            public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null) { }
            public void SendShowDiscountOfferEvent(string packName, string source = null) { }
            public void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem, string source = null) { }
        }

        /// <summary>
        /// The host's licence server is not part of the example, so no key passes.
        /// </summary>
        private class RefusingLicenseChecker : ILicenseChecker
        {
            /// <summary>
            /// Both arguments are ignored, and every key gives a result built with false.
            /// </summary>
            public KeyValidationResult CheckKey(string key, bool tryRequestKey) => new KeyValidationResult(false);
        }

        /// <summary>
        /// The pack reports itself as not installed and returns no licence. Activate prints the key
        /// and raises Activated with this pack; the ?. skips the call when nothing has subscribed.
        /// </summary>
        private class HostPack : IPack
        {
            public bool IsInstalled => false;
            public event Action<IPack> Activated;

            public void Activate(string key)
            {
                Console.WriteLine("Gold pack activated with " + key);
                Activated?.Invoke(this);
            }

            public ILicense GetLicense() => null;
        }

        /// <summary>
        /// All figures are constants in USD. Each crossed-out price is above the matching regular
        /// price, for example 24.95 against 19.95 for the short period, and the discount is given
        /// both as a price of 19.95 and as the number 50.
        /// </summary>
        private class HostPrices : IOfferCurrencyProvider, ISubscriptionPricesProvider, ICrossedOutSubscriptionPricesProvider,
            IAdditionalItemPriceProvider, IDiscountPriceProvider
        {
            public Currency GetCurrency() => Currency.Usd;
            public decimal GetInitialShortPeriodPrice() => 9.95m;
            public decimal GetShortPeriodPrice() => 19.95m;
            public decimal GetInitialLongPeriodPrice() => 29.95m;
            public decimal GetLongPeriodPrice() => 39.95m;
            public decimal GetUnlimitedPeriodPrice() => 59.95m;
            public decimal GetCrossedOutShortPeriodPrice() => 24.95m;
            public decimal GetCrossedOutLongPeriodPrice() => 49.95m;
            public decimal GetCrossedOutUnlimitedPeriodPrice() => 99.95m;
            public decimal GetAdditionalItemPrice() => 0.5m;
            public decimal GetDiscountPrice() => 19.95m;
            public int GetDiscount() => 50;
        }
    }
}
