/*
 * Tests the one-click-to-checkout super sale wizard, which pays as soon as it starts and then
 * shows only a key entry view model in place of a pack state container. Start builds the wizard
 * with the invariant culture, hooks the completion counter and starts it. The tests check which
 * system takes the payment, that cancelling key entry still completes, and that accepting or
 * reactivating a typed key each complete once.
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
    public class OneClickToCheckoutSellingWizardTests
    {
        private readonly TestHost _host = new TestHost();
        private readonly TestPack _pack = new TestPack();
        private int _completed;

        /// <summary>
        /// Single fails if more than one key entry has been shown, or none.
        /// </summary>
        private IAlreadyHaveKeyViewModel KeyEntry => _host.Shown.OfType<IAlreadyHaveKeyViewModel>().Single();

        private void Start()
        {
            var prices = new TestPrices();
            // The invariant culture is passed so the wizard's formatting does not depend on the
            // machine running the tests.
            var wizard = new FvdSuperSalePackSellingWizardFactory(_pack, _host, new KeyValidationTexts(), _host, _host, _host,
                _host, _host, _host, prices, _host.PaymentSystem("paypal"), _host.PaymentSystem("fastspring"),
                _host.PaymentSystem("inapp"), _host, _host, new PackOffersFactory(prices), prices, _host,
                new SuperSalePacksSetModel(), CultureInfo.InvariantCulture).CreateOneClickToCheckoutInstance();
            wizard.Completed += () => _completed++;
            wizard.Start();
        }

        [Theory]
        [InlineData(false, "pay fastspring SuperSaleOfferUnlimited")]
        [InlineData(true, "pay inapp SuperSaleOfferUnlimited")]
        public void FactoryPaysOnStartThenCancelledKeyEntryCompletes(bool inApp, string payment)
        {
            _host.InAppCompatible = inApp;
            Start();

            // The payment is recorded by Start itself, before any user action; the in-app flag
            // chooses inapp over fastspring.
            Assert.Equal(new[] { payment }, _host.Payments);
            KeyEntry.Key = "ABC";
            Assert.Equal(nameof(KeyValidationTexts.IllegalKeyText), KeyEntry.Text);
            KeyEntry.CloseCommand.Execute(null);

            Assert.Contains("check ABC", _host.Log);
            // Closing key entry is the last logged step, after the key check.
            Assert.Equal("close AlreadyHaveKeyViewModel", _host.Log.Last());
            Assert.Equal(1, _completed);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TypedKeyIsAcceptedOrReactivatedAndCompletes(bool reactivate)
        {
            _host.AcceptKeys = !reactivate;
            _host.ReactivateKeys = reactivate;
            Start();

            // Unlike the pack state wizards, both the accept and reactivate paths raise Completed
            // once here; only acceptance shows the success dialog.
            KeyEntry.Key = "KEY";
            (reactivate ? KeyEntry.ReactivateKeyCommand : KeyEntry.AcceptCommand).Execute(null);

            Assert.Equal("KEY", _pack.ActivatedKey);
            Assert.Contains("activation sent KEY", _host.Log);
            Assert.Contains("close AlreadyHaveKeyViewModel", _host.Log);
            Assert.Equal(!reactivate, _host.Log.Contains("success dialog"));
            Assert.Equal(1, _completed);
        }
    }
}
