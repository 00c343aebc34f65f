/*
 * Covers the mega pack everywhere wizard across split-test price groups, in-app checkout with
 * automatic key polling, and acceptance or reactivation of a typed key. Start builds the wizard,
 * hooks a completion counter and starts it, so every test begins at the wizard's first screen. The
 * InAppCheckout and AutoActivation doubles are shared with the factory, which lets a test script
 * whether checkout opens, whether it pays, and when an automatic key arrives. Their recorded calls
 * show whether polling began and how it was stopped.
 */
using System.Linq;
using Analytics.Events.FVC;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.Mega;
using SplitTesting.Tests;
using Xunit;

namespace Monetization.Tests.Wizards
{
    /// <summary>
    /// Placing the class in the xUnit Settings collection keeps it from running in parallel with
    /// other classes in that collection.
    /// </summary>
    [Collection("Settings")]
    public class MegaPackEverywhereSellingWizardTests
    {
        private readonly TestHost _host = new TestHost();
        private readonly TestPack _pack = new TestPack();
        private readonly AutoActivation _autoActivation = new AutoActivation();
        /// <summary>
        /// Assigned in the constructor because it needs _host, and a field initializer cannot refer
        /// to another instance field.
        /// </summary>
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
            // The same InAppCheckout instance fills two constructor roles, so the test sees every
            // call the wizard makes through either role.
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
            // The group is set within the using block, which covers building and starting the
            // wizard; the three rows show the group choosing both the offer product and the
            // discount product.
            using (Setting.SplitTest<OptimalPriceTrialUnlimSplitTest>(group))
            {
                Start();
            }
            Assert.True(Container.OfferViewModel.IsVisible);
            // The FromMenu source is tagged as help_menu.
            Assert.Equal("help_menu", _host.Parameter("fvc_mega_pack_from"));

            Container.OfferViewModel.SelectedOfferType = OfferType.Actual;
            Container.OfferViewModel.PayPalCommand.Execute(null);
            Container.EnterKeyViewModel.Key = "ABC";
            // A rejected key shows the illegal key text, which the test texts object supplies as
            // its member name.
            Assert.Equal(nameof(KeyValidationTexts.IllegalKeyText), Container.EnterKeyViewModel.Text);
            Container.CloseCommand.Execute(null);
            Assert.True(Container.DiscountOfferViewModel.IsVisible);
            Container.DiscountOfferViewModel.PayWithCardCommand.Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.CloseCommand.Execute(null);

            // The offer is paid through paypal and the discount card through fastspring, with the
            // products given by the group row.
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
            if (receivedBeforeTheCheckoutCloses)
            {
                // When the key arrives before Start, it is already present when checkout closes,
                // so no waiting screen appears and polling is recorded without a stop.
                _autoActivation.Receive("AUTO-KEY");
            }
            var wizard = Start();

            wizard.HandlePayFromPrice(new Offer(40m, Products.MP40, PackType.MegaPack, OfferType.Actual, Currency.Eur));
            // Without an early key, the waiting screen shows and the calls read "polling stop
            // after 20"; with one, they read only "polling".
            Assert.Equal(!receivedBeforeTheCheckoutCloses, Container.WaitingKeyViewModel.IsVisible);
            Assert.Equal(receivedBeforeTheCheckoutCloses ? "polling" : "polling stop after 20", string.Join(" ", _autoActivation.Calls));
            // Receiving the key again, or for the first time, must end with it filled into key
            // entry.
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
        public void InAppCheckoutThatDoesNotOpenReturnsToTheOfferAndAPaymentAfterwardsStartsPollingOnce()
        {
            _host.InAppCompatible = true;
            // The first attempt cannot open checkout and returns to the offer; the second opens
            // and pays, and polling is recorded with a single stop.
            _inApp.Opens = false;
            var wizard = Start();
            var offer = new Offer(40m, Products.MP40, PackType.MegaPack, OfferType.Actual, Currency.Eur);

            wizard.HandlePayFromPrice(offer);
            Assert.True(Container.OfferViewModel.IsVisible);
            _inApp.Opens = true;
            _inApp.Pays = true;
            wizard.HandlePayFromPrice(offer);

            Assert.Equal("polling stop after 20", string.Join(" ", _autoActivation.Calls));
        }

        [Fact]
        public void InAppPaymentNotDetectedGoesToKeyEntryWithoutPolling()
        {
            _host.InAppCompatible = true;
            Start();

            // Pays is left unset, so the in-app payment is recorded but not detected, and the
            // wizard goes straight to key entry with no polling calls.
            Container.OfferViewModel.PayWithCardCommand.Execute(null);

            Assert.Equal(new[] { "pay inapp MegaPack3DayTrialMonth" }, _host.Payments);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Assert.Empty(_autoActivation.Calls);
        }

        [Fact]
        public void InstalledPackShowsItsKeyUnchecked()
        {
            // An installed pack opens straight into key entry instead of the offer.
            _pack.IsInstalled = true;
            Start();

            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Assert.Equal("INSTALLED-KEY", Container.EnterKeyViewModel.Key);
            Assert.DoesNotContain("check INSTALLED-KEY", _host.Log);
        }

        [Fact]
        public void ClosingCompletesAtOnceWhenTheBusinessFeatureSkipsTheDiscount()
        {
            // With the discount turned off, the first close completes the wizard instead of
            // showing the discount offer.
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
            // Exactly one host flag is on, and it matches the command run below.
            _host.AcceptKeys = !reactivate;
            _host.ReactivateKeys = reactivate;
            Start();

            Container.OfferViewModel.AlreadyHaveKeyCommand.Execute(null);
            Container.EnterKeyViewModel.Key = "KEY";
            (reactivate ? Container.EnterKeyViewModel.ReactivateKeyCommand : Container.EnterKeyViewModel.EnterKeyCommand).Execute(null);

            Assert.Equal("KEY", _pack.ActivatedKey);
            Assert.Contains("activation sent KEY", _host.Log);
            Assert.Contains("close PackStateViewModel", _host.Log);
            // Reactivation still activates the key and closes the container, but it shows no
            // success dialog and does not raise Completed.
            Assert.Equal(!reactivate, _host.Log.Contains("success dialog"));
            Assert.Equal(reactivate ? 0 : 1, _completed);
        }
    }
}
