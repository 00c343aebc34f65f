using System;
using System.Collections.Generic;
using System.Linq;
using Analytics.Events.FVC;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.Mega;
using SplitTesting.Tests;
using Xunit;

namespace Monetization.Tests.Wizards
{
    [Collection("Settings")]
    public class MegaPackEverywhereSellingWizardTests
    {
        private readonly TestHost _host = new TestHost();
        private readonly TestPack _pack = new TestPack();
        private readonly AutoActivation _autoActivation = new AutoActivation();
        private readonly InAppCheckout _inApp;
        private int _completed;

        public MegaPackEverywhereSellingWizardTests()
        {
            _inApp = new InAppCheckout(_host);
        }

        private IPackStateViewModel Container => _host.Shown.OfType<IPackStateViewModel>().First();

        private IMegaPackSellingWizard Start()
        {
            var prices = new TestPrices();
            var wizard = new MegaPackEverywhereSellingWizardFactory(_pack, _host, prices, prices, new KeyValidationTexts(),
                _host, _host, _host, _host, _host, _host.PaymentSystem("paypal"), _host.PaymentSystem("fastspring"), _inApp,
                _host.PaymentSystem("paddle"), _host.PaymentSystem("inapp-paddle"), _host, _host, _host,
                new PackOffersFactory(prices), new MegaPackEverywhereOfferDesignProvider(), _host, _host, _host, _inApp,
                _autoActivation).CreateInstance(MegaPackPurchaseFormSource.FromMenu);
            wizard.Completed += () => _completed++;
            wizard.Start();
            return wizard;
        }

        [Theory]
        [InlineData(null, "MegaPack6M", "MegaPackEverywhere_Sale_7")]
        [InlineData("Middle", "MegaPackAdditionalDevices", "MegaPackEverywhere_Sale_10_2")]
        [InlineData("High", "MegapackMoreDevices", "MegaPackEverywhere_Sale_10_1")]
        public void FactorySellsTheOfferByPayPalThenTheSplitTestDiscountByCard(string group, string product, string discountProduct)
        {
            using (Setting.SplitTest<OptimalPriceTrialUnlimSplitTest>(group))
            {
                Start();
            }
            Assert.True(Container.OfferViewModel.IsVisible);
            Assert.Equal("help_menu", _host.Parameter("fvc_mega_pack_from"));

            Container.OfferViewModel.SelectedOfferType = OfferType.Actual;
            Container.OfferViewModel.PayPalCommand.Execute(null);
            Container.EnterKeyViewModel.Key = "ABC";
            Assert.Equal(nameof(KeyValidationTexts.IllegalKeyText), Container.EnterKeyViewModel.Text);
            Container.CloseCommand.Execute(null);
            Assert.True(Container.DiscountOfferViewModel.IsVisible);
            Container.DiscountOfferViewModel.PayWithCardCommand.Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.CloseCommand.Execute(null);

            Assert.Equal(new[] { "pay paypal " + product, "pay fastspring " + discountProduct }, _host.Payments);
            Assert.Contains("check ABC", _host.Log);
            Assert.Equal(1, _completed);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InAppPaymentDetectedShowsTheAutoReceivedKeyAndAcceptsIt(bool receivedBeforeTheCheckoutCloses)
        {
            _host.InAppCompatible = true;
            _host.AcceptKeys = true;
            _inApp.Pays = true;
            _autoActivation.KeyOnStart = receivedBeforeTheCheckoutCloses ? "AUTO-KEY" : null;
            var wizard = Start();

            wizard.HandlePayFromPrice(new Offer(40m, Products.MP40, PackType.MegaPack, OfferType.Actual, Currency.Eur));
            Assert.Equal(!receivedBeforeTheCheckoutCloses, Container.WaitingKeyViewModel.IsVisible);
            Assert.Equal(receivedBeforeTheCheckoutCloses ? "polling" : "polling stop after 20", string.Join(" ", _autoActivation.Calls));
            _autoActivation.Receive("AUTO-KEY");
            Assert.Equal("AUTO-KEY", Container.EnterKeyViewModel.Key);
            Container.EnterKeyViewModel.EnterKeyCommand.Execute(null);

            Assert.Equal(new[] { "pay inapp MP40" }, _host.Payments);
            Assert.Equal("AUTO-KEY", _pack.ActivatedKey);
            Assert.Contains(_host.Events, e => e is KeyActivationSuccessWindowClickEvent);
            Assert.Contains("success dialog", _host.Log);
            Assert.Equal(1, _completed);
        }

        [Fact]
        public void InAppPaymentNotDetectedGoesToKeyEntryWithoutPolling()
        {
            _host.InAppCompatible = true;
            Start();

            Container.OfferViewModel.PayWithCardCommand.Execute(null);

            Assert.Equal(new[] { "pay inapp MegaPack3DayTrialMonth" }, _host.Payments);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Assert.Empty(_autoActivation.Calls);
        }

        [Fact]
        public void InstalledPackShowsItsKeyUnchecked()
        {
            _pack.IsInstalled = true;
            Start();

            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Assert.Equal("INSTALLED-KEY", Container.EnterKeyViewModel.Key);
            Assert.DoesNotContain("check INSTALLED-KEY", _host.Log);
        }

        [Fact]
        public void ClosingCompletesAtOnceWhenTheBusinessFeatureSkipsTheDiscount()
        {
            _host.ShowDiscount = false;
            Start();

            Container.CloseCommand.Execute(null);

            Assert.False(Container.DiscountOfferViewModel.IsVisible);
            Assert.Equal(1, _completed);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TypedKeyIsAcceptedOrReactivated(bool reactivate)
        {
            _host.AcceptKeys = !reactivate;
            _host.ReactivateKeys = reactivate;
            Start();

            Container.OfferViewModel.AlreadyHaveKeyCommand.Execute(null);
            Container.EnterKeyViewModel.Key = "KEY";
            (reactivate ? Container.EnterKeyViewModel.ReactivateKeyCommand : Container.EnterKeyViewModel.EnterKeyCommand).Execute(null);

            Assert.Equal("KEY", _pack.ActivatedKey);
            Assert.Contains("activation sent KEY", _host.Log);
            Assert.Contains("close PackStateViewModel", _host.Log);
            Assert.Equal(!reactivate, _host.Log.Contains("success dialog"));
            Assert.Equal(reactivate ? 0 : 1, _completed);
        }

        /// <summary>
        /// The host's in-app checkout window: its payment page is detected as paid when Pays is set.
        /// </summary>
        private class InAppCheckout : IPaymentSystem, IInAppSuccessfulPaymentDetector
        {
            private readonly TestHost _host;
            public bool Pays;

            public InAppCheckout(TestHost host)
            {
                _host = host;
            }

            public bool SuccessfulPaymentDetected { get; private set; }
            public event Action SuccessfulPaymentDetectedEvent;

            public void Pay(IPaymentInfo paymentInfo)
            {
                _host.Log.Add("pay inapp " + paymentInfo.Offer.Product);
                SuccessfulPaymentDetected = Pays;
                if (Pays)
                {
                    SuccessfulPaymentDetectedEvent?.Invoke();
                }
            }

            public void HandleLinkLoaded(Uri loadedPageUri) { }
            public void HandleInAppLoaded() { }
        }

        private class AutoActivation : IAutoActivationService
        {
            public readonly List<string> Calls = new List<string>();

            public string KeyOnStart;

            public bool IsRunning { get; private set; }
            public string Key { get; private set; }
            public event Action<string> KeyReceived;
            public event Action KeyReceiveFailed;

            public void StartTryingToReceiveKey(Guid paramId) { IsRunning = true; Key = KeyOnStart; Calls.Add("polling"); }
            public void StopTryingToReceiveKey() => IsRunning = false;
            public void StopTryingToReceiveKeyAfter(TimeSpan time) => Calls.Add("stop after " + time.TotalSeconds);

            public void Receive(string key)
            {
                Key = key;
                IsRunning = false;
                KeyReceived?.Invoke(key);
            }
        }
    }
}
