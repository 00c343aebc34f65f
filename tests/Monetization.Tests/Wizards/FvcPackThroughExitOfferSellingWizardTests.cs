using System;
using System.Collections.Generic;
using System.Linq;
using Analytics.Events.FVC;
using Monetization.Packs.ExitOffer;
using Monetization.Payments;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Services.KingLevel;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards.ExitOffer;
using Xunit;

namespace Monetization.Tests.Wizards
{
    [Collection("Settings")]
    public class FvcPackThroughExitOfferSellingWizardTests
    {
        private readonly TestHost _host = new TestHost();
        private readonly TestPack _pack = new TestPack();
        private readonly InAppCheckout _inApp;
        private readonly AutoActivation _autoActivation = new AutoActivation();
        private readonly List<string> _ends = new List<string>();

        public FvcPackThroughExitOfferSellingWizardTests()
        {
            _inApp = new InAppCheckout(_host);
        }

        private IExitOfferStateViewModel Container => _host.Shown.OfType<IExitOfferStateViewModel>().First();

        private string[] PaymentSystemsClicked => _host.Events.OfType<ClickPaymentButtonEvent>().Select(e => e.PaymentSystem).ToArray();

        /// <summary>
        /// Built as FvcPackThroughExitOfferSellingWizardFactory builds it, with texts that need no WPF.
        /// </summary>
        private void Start()
        {
            var prices = new TestPrices();
            var offers = new List<IOffer> { new PackOffersFactory(prices).GetPackThroughExitOffer(prices) };
            var uiService = new ExitOfferSaleUiService(new ExitOfferViewModelsFactory(new KeyValidationTexts(), new ExitOfferTexts(), offers, false), _host, _host);
            var wizard = new FvcPackThroughExitOfferSellingWizard(_pack, _host, _host, new ExitOfferSaleStateMachine(_host, ExitOfferSellingState.Initial),
                uiService, _host, _host.PaymentSystem("paypal"), _inApp, _host.PaymentSystem("paddle"), _host.PaymentSystem("inapp-paddle"),
                _host, _host, _host, _host, _inApp, _autoActivation);
            wizard.Completed += () => _ends.Add("completed");
            wizard.OfferAccepted += () => _ends.Add("accepted");
            wizard.OfferDeclined += () => _ends.Add("declined");
            wizard.Start();
        }

        [Fact]
        public void SaleGoesFromTheOfferThroughCardAndTypedKeyToCompleted()
        {
            _host.AcceptKeys = true;
            Start();
            Assert.True(Container.OfferViewModel.IsVisible);
            Assert.Equal("exit", _host.Parameter("fvc_mega_pack_from"));

            Container.OfferViewModel.PayWithCardCommand.Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.EnterKeyViewModel.Key = "KEY";
            Container.EnterKeyViewModel.EnterKeyCommand.Execute(null);

            Assert.Equal(new[] { "pay paddle MegaPackExit" }, _host.Payments);
            Assert.Equal(new[] { "PD" }, PaymentSystemsClicked);
            Assert.Equal("KEY", _pack.ActivatedKey);
            Assert.Contains("check KEY", _host.Log);
            Assert.Contains("activation sent KEY", _host.Log);
            Assert.Contains("success dialog", _host.Log);
            Assert.Equal(new[] { "accepted", "completed" }, _ends);
            Assert.Null(_host.Parameter("fvc_mega_pack_from"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClosingWithoutAKeyDeclinesAfterTheOfferOrAPayPalPayment(bool payPal)
        {
            Start();
            if (payPal)
            {
                Container.OfferViewModel.PayPalCommand.Execute(null);
                Assert.True(Container.EnterKeyViewModel.IsVisible);
            }
            Container.CloseCommand.Execute(null);

            Assert.Equal(payPal ? new[] { "pay paypal MegaPackExit" } : new string[0], _host.Payments);
            Assert.Equal(payPal ? new[] { "PP" } : new string[0], PaymentSystemsClicked);
            Assert.Equal(new[] { "declined", "completed" }, _ends);
            Assert.Null(_host.Parameter("fvc_mega_pack_from"));
        }

        /// <summary>
        /// Without a detected payment key entry follows at once; with one the wizard waits for the key
        /// and falls back to key entry when none comes. A checkout that cannot open returns to the offer.
        /// </summary>
        [Theory]
        [InlineData(true, false, "EnterKey", "")]
        [InlineData(true, true, "WaitingKey", "polling stop after 20")]
        [InlineData(false, true, "Offer", "")]
        public void InAppCardPaymentAsksTheDetector(bool opens, bool detected, string screen, string polling)
        {
            _host.InAppCompatible = true;
            _inApp.Opens = opens;
            _inApp.Pays = detected;
            Start();

            Container.OfferViewModel.PayWithCardCommand.Execute(null);

            Assert.Equal(new[] { "pay inapp MegaPackExit" }, _host.Payments);
            Assert.Equal(new[] { "FS" }, PaymentSystemsClicked);
            Assert.Equal(screen, VisibleScreen());
            Assert.Equal(polling, string.Join(" ", _autoActivation.Calls));
            _autoActivation.Fail();
            Assert.Equal(opens ? "EnterKey" : "Offer", VisibleScreen());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AutoActivatedKeyIsShownAndAccepted(bool receivedBeforeTheCheckoutCloses)
        {
            _host.InAppCompatible = true;
            _host.AcceptKeys = true;
            _inApp.Pays = true;
            if (receivedBeforeTheCheckoutCloses)
            {
                _autoActivation.Receive("AUTO-KEY");
            }
            Start();

            Container.OfferViewModel.PayWithCardCommand.Execute(null);
            if (!receivedBeforeTheCheckoutCloses)
            {
                Assert.True(Container.WaitingKeyViewModel.IsVisible);
                _autoActivation.Receive("AUTO-KEY");
            }
            Assert.Equal("AUTO-KEY", Container.EnterKeyViewModel.Key);
            Container.EnterKeyViewModel.EnterKeyCommand.Execute(null);

            Assert.Equal(receivedBeforeTheCheckoutCloses ? "" : "polling stop after 20", string.Join(" ", _autoActivation.Calls));
            Assert.Equal("AUTO-KEY", _pack.ActivatedKey);
            Assert.Contains(_host.Events, e => e is KeyActivationSuccessWindowClickEvent);
            Assert.Equal(new[] { "accepted", "completed" }, _ends);
        }

        private string VisibleScreen()
        {
            return Container.OfferViewModel.IsVisible ? "Offer"
                : Container.WaitingKeyViewModel.IsVisible ? "WaitingKey"
                : Container.EnterKeyViewModel.IsVisible ? "EnterKey" : "none";
        }

        private class ExitOfferTexts : IExitOfferTextProvider
        {
            public string PurchaseHeader => nameof(PurchaseHeader);
            public string OfferHeader => nameof(OfferHeader);
            public string OfferSubheaderPart1 => nameof(OfferSubheaderPart1);
            public string OfferSubheaderPart2 => nameof(OfferSubheaderPart2);
            public string OfferSubheaderPart3 => nameof(OfferSubheaderPart3);
            public List<string> OfferFeatures => new List<string>();
            public string OfferFooterHeader => nameof(OfferFooterHeader);
            public string PayPalButtonText => nameof(PayPalButtonText);
            public string PayWithCardButtonText => nameof(PayWithCardButtonText);
        }

        /// <summary>
        /// The host's in-app checkout window: it opens unless Opens is cleared, and its payment page is
        /// detected as paid when Pays is set.
        /// </summary>
        private class InAppCheckout : IPaymentSystem, IPaymentSystemWithResult, IInAppSuccessfulPaymentDetector
        {
            private readonly TestHost _host;
            public bool Opens = true;
            public bool Pays;

            public InAppCheckout(TestHost host)
            {
                _host = host;
            }

            public bool SuccessfulPaymentDetected { get; private set; }
            public event Action SuccessfulPaymentDetectedEvent { add { } remove { } }

            public void Pay(IPaymentInfo paymentInfo)
            {
                _host.Log.Add("pay inapp " + paymentInfo.Offer.Product);
                SuccessfulPaymentDetected = Pays;
            }

            public void Pay(IPaymentInfo paymentInfo, out bool result)
            {
                Pay(paymentInfo);
                result = Opens;
            }

            public void HandleLinkLoaded(Uri loadedPageUri) { }
            public void HandleInAppLoaded() { }
        }

        private class AutoActivation : IAutoActivationService
        {
            public readonly List<string> Calls = new List<string>();

            public bool IsRunning { get; private set; }
            public string Key { get; private set; }
            public event Action<string> KeyReceived;
            public event Action KeyReceiveFailed;

            public void StartTryingToReceiveKey(Guid paramId) { IsRunning = true; Calls.Add("polling"); }
            public void StopTryingToReceiveKey() => IsRunning = false;
            public void StopTryingToReceiveKeyAfter(TimeSpan time) => Calls.Add("stop after " + time.TotalSeconds);

            public void Receive(string key)
            {
                Key = key;
                IsRunning = false;
                KeyReceived?.Invoke(key);
            }

            public void Fail()
            {
                IsRunning = false;
                KeyReceiveFailed?.Invoke();
            }
        }
    }
}
