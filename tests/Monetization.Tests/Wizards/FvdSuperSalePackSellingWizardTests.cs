/*
 * Exercises the FVD super sale pack wizard built by its factory. Unlike the FVC wizard, it opens
 * on the offer and pays only when a button is pressed. Card payments go to fastspring, or to inapp
 * when the host reports in-app compatibility, and PayPal uses paypal. Tests cover paying then
 * closing key entry, an installed pack that skips the offer and shows its key, and typed keys that
 * are accepted or reactivated after the already-have-key button.
 */
using System.Globalization;
using System.Linq;
using Monetization.Model.FVC;
using Monetization.Payments;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards.SuperSale;
using Xunit;

namespace Monetization.Tests.Wizards
{
    public class FvdSuperSalePackSellingWizardTests
    {
        private readonly TestHost _host = new TestHost();
        private readonly TestPack _pack = new TestPack();
        private int _completed;

        /// <summary>
        /// Single requires that exactly one container was shown.
        /// </summary>
        private ISuperSalePackStateViewModel Container => _host.Shown.OfType<ISuperSalePackStateViewModel>().Single();

        private void Start()
        {
            var prices = new TestPrices();
            // The arguments follow the factory's constructor order. Compared with the FVC factory,
            // it takes one more host slot before prices and nothing after the culture.
            var wizard = new FvdSuperSalePackSellingWizardFactory(_pack, _host, new KeyValidationTexts(), _host, _host, _host,
                _host, _host, _host, prices, _host.PaymentSystem("paypal"), _host.PaymentSystem("fastspring"),
                _host.PaymentSystem("inapp"), _host, _host, new PackOffersFactory(prices), prices, _host,
                new SuperSalePacksSetModel(), CultureInfo.InvariantCulture).CreateInstance();
            wizard.Completed += () => _completed++;
            wizard.Start();
        }

        [Theory]
        [InlineData(false, false, "pay fastspring SuperSaleOfferUnlimited")]
        [InlineData(false, true, "pay inapp SuperSaleOfferUnlimited")]
        [InlineData(true, true, "pay paypal SuperSaleOfferUnlimited")]
        public void FactorySellsTheOfferThenClosesKeyEntryToCompleted(bool payPal, bool inApp, string payment)
        {
            // In the third data row both flags are set, which shows the PayPal button ignores
            // in-app compatibility.
            _host.InAppCompatible = inApp;
            Start();
            Assert.True(Container.OfferViewModel.IsVisible);

            (payPal ? Container.OfferViewModel.PayPalCommand : Container.OfferViewModel.PayWithCardCommand).Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.EnterKeyViewModel.Key = "ABC";
            // The refused check result shows as soon as the key is set, before the container is
            // closed.
            Assert.Equal(nameof(KeyValidationTexts.IllegalKeyText), Container.EnterKeyViewModel.Text);
            Container.CloseCommand.Execute(null);

            // Exactly one payment was made, by the system the row expects.
            Assert.Equal(new[] { payment }, _host.Payments);
            Assert.Contains("check ABC", _host.Log);
            Assert.Equal("close SuperSalePackStateViewModel", _host.Log.Last());
            Assert.Equal(1, _completed);
        }

        [Fact]
        public void InstalledPackShowsItsKeyUncheckedInsteadOfTheOffer()
        {
            _pack.IsInstalled = true;
            Start();

            Assert.True(Container.EnterKeyViewModel.IsVisible);
            // An installed pack skips the offer screen and opens on key entry.
            Assert.False(Container.OfferViewModel.IsVisible);
            Assert.Equal("INSTALLED-KEY", Container.EnterKeyViewModel.Key);
            // The prefilled key is not checked against the host.
            Assert.DoesNotContain("check INSTALLED-KEY", _host.Log);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TypedKeyIsAcceptedOrReactivated(bool reactivate)
        {
            _host.AcceptKeys = !reactivate;
            _host.ReactivateKeys = reactivate;
            Start();

            // The offer is visible at start, so the already-have-key button is needed to reach key
            // entry without paying.
            Container.OfferViewModel.AlreadyHaveKeyCommand.Execute(null);
            Container.EnterKeyViewModel.Key = "KEY";
            (reactivate ? Container.EnterKeyViewModel.ReactivateKeyCommand : Container.EnterKeyViewModel.EnterKeyCommand).Execute(null);

            Assert.Equal("KEY", _pack.ActivatedKey);
            Assert.Contains("activation sent KEY", _host.Log);
            Assert.Contains("close SuperSalePackStateViewModel", _host.Log);
            // Only a normal accept shows the success dialog and fires Completed; reactivation
            // still activates the pack and closes.
            Assert.Equal(!reactivate, _host.Log.Contains("success dialog"));
            Assert.Equal(reactivate ? 0 : 1, _completed);
        }
    }
}
