/*
 * Drives the mega pack exit offer selling wizard through its screens, with TestHost, TestPack,
 * InAppCheckout and AutoActivation standing in for the outside world. Start wires the wizard with
 * recording paypal, paddle and inapp-paddle systems plus InAppCheckout, records the end events in
 * _ends, and starts it. Tests then press commands on the container view model the host was shown.
 * They read back payments, payment button clicks, the activated key, the fvc_mega_pack_from
 * parameter and the end events. xunit builds a new instance for each test, so every test gets
 * fresh doubles.
 */
using System.Collections.Generic;
using System.Linq;
using Analytics.Events.FVC;
using Monetization.Packs.ExitOffer;
using Monetization.Payments;
using Monetization.Services.KingLevel;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards.ExitOffer;
using Xunit;

namespace Monetization.Tests.Wizards
{
    /// <summary>
    /// Placed in the Settings collection, so xunit runs it serially with the tests that set
    /// environment variables.
    /// </summary>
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
            // Created here rather than in a field initializer, because a field initializer cannot
            // read the instance field _host.
            _inApp = new InAppCheckout(_host);
        }

        /// <summary>
        /// Returns the first exit offer state view model the host was shown. Start must run first,
        /// or First throws on the empty list.
        /// </summary>
        private IExitOfferStateViewModel Container => _host.Shown.OfType<IExitOfferStateViewModel>().First();

        /// <summary>
        /// The payment system names from the click analytics events, in the order the buttons were
        /// pressed.
        /// </summary>
        private string[] PaymentSystemsClicked => _host.Events.OfType<ClickPaymentButtonEvent>().Select(e => e.PaymentSystem).ToArray();

        /// <summary>
        /// Built as FvcPackThroughExitOfferSellingWizardFactory builds it, with texts that need no WPF.
        /// </summary>
        private void Start()
        {
            var prices = new TestPrices();
            // A single offer: the pack-through-exit offer, priced by TestPrices.
            var offers = new List<IOffer> { new PackOffersFactory(prices).GetPackThroughExitOffer(prices) };
            var uiService = new ExitOfferSaleUiService(new ExitOfferViewModelsFactory(new KeyValidationTexts(), new ExitOfferTexts(), offers, false), _host, _host);
            // The host fills most service slots, and the arguments must follow the wizard's
            // constructor order. _inApp fills two slots, since InAppCheckout implements both the
            // payment and the detector interfaces.
            var wizard = new FvcPackThroughExitOfferSellingWizard(_pack, _host, _host, new ExitOfferSaleStateMachine(_host, ExitOfferSellingState.Initial),
                uiService, _host, _host.PaymentSystem("paypal"), _inApp, _host.PaymentSystem("paddle"), _host.PaymentSystem("inapp-paddle"),
                _host, _host, _host, _host, _inApp, _autoActivation);
            // Ends are recorded in firing order, and the tests expect accepted or declined before
            // completed.
            wizard.Completed += () => _ends.Add("completed");
            wizard.OfferAccepted += () => _ends.Add("accepted");
            wizard.OfferDeclined += () => _ends.Add("declined");
            wizard.Start();
        }

        [Fact]
        public void SaleGoesFromTheOfferThroughCardAndTypedKeyToCompleted()
        {
            // Set before Start so that the typed "KEY" passes the host's check.
            _host.AcceptKeys = true;
            Start();
            Assert.True(Container.OfferViewModel.IsVisible);
            // Start sets this parameter, and both the accepted and the declined paths are expected
            // to clear it again.
            Assert.Equal("exit", _host.Parameter("fvc_mega_pack_from"));

            // InAppCompatible is false, so the card button is expected to pay through paddle and
            // then move straight to key entry.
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
            // Closing without a key declines the offer, both from the offer screen and from key
            // entry after PayPal. A PayPal payment already made stays recorded.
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
            // In-app compatibility routes the card button to InAppCheckout instead of paddle.
            _host.InAppCompatible = true;
            _inApp.Opens = opens;
            _inApp.Pays = detected;
            Start();

            Container.OfferViewModel.PayWithCardCommand.Execute(null);

            Assert.Equal(new[] { "pay inapp MegaPackExit" }, _host.Payments);
            Assert.Equal(new[] { "FS" }, PaymentSystemsClicked);
            Assert.Equal(screen, VisibleScreen());
            // The AutoActivation calls are joined with spaces, so an empty string means the wizard
            // started no polling.
            Assert.Equal(polling, string.Join(" ", _autoActivation.Calls));
            // A failed auto activation leaves the wizard on key entry when the checkout opened and
            // on the offer when it did not. In the waiting row this is the fallback from
            // WaitingKey to EnterKey.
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
                // Delivering the key before Start covers a key that is already available when the
                // payment is detected. In that case no polling is expected.
                _autoActivation.Receive("AUTO-KEY");
            }
            Start();

            Container.OfferViewModel.PayWithCardCommand.Execute(null);
            if (!receivedBeforeTheCheckoutCloses)
            {
                Assert.True(Container.WaitingKeyViewModel.IsVisible);
                _autoActivation.Receive("AUTO-KEY");
            }
            // Either way the received key lands in the key entry field, and the test then accepts
            // it with the enter command.
            Assert.Equal("AUTO-KEY", Container.EnterKeyViewModel.Key);
            Container.EnterKeyViewModel.EnterKeyCommand.Execute(null);

            // Polling is only expected when the key arrived after the waiting screen appeared.
            Assert.Equal(receivedBeforeTheCheckoutCloses ? "" : "polling stop after 20", string.Join(" ", _autoActivation.Calls));
            Assert.Equal("AUTO-KEY", _pack.ActivatedKey);
            Assert.Contains(_host.Events, e => e is KeyActivationSuccessWindowClickEvent);
            Assert.Equal(new[] { "accepted", "completed" }, _ends);
        }

        /// <summary>
        /// Checks offer, then waiting, then key entry, and returns the first one visible, or "none"
        /// when none is visible.
        /// </summary>
        private string VisibleScreen()
        {
            return Container.OfferViewModel.IsVisible ? "Offer"
                : Container.WaitingKeyViewModel.IsVisible ? "WaitingKey"
                : Container.EnterKeyViewModel.IsVisible ? "EnterKey" : "none";
        }
    }
}
