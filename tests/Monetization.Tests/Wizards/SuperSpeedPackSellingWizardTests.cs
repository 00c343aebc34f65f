/*
 * Tests the super speed pack wizard through its pack state container. The factory receives null
 * for one constructor argument, and the flows shown still run without it. The tests pay the offer
 * by PayPal and then the discount by a card system chosen by the in-app flag. They also cover an
 * installed pack shown with its key unchecked, completion on the first close when the discount is
 * off, and acceptance against reactivation of a typed key.
 */
using System.Linq;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards.SuperSpeed;
using Xunit;

namespace Monetization.Tests.Wizards
{
    public class SuperSpeedPackSellingWizardTests
    {
        private readonly TestHost _host = new TestHost();
        private readonly TestPack _pack = new TestPack();
        private int _completed;

        private IPackStateViewModel Container => _host.Shown.OfType<IPackStateViewModel>().First();

        private ISuperSpeedPackSellingWizard Create()
        {
            var prices = new TestPrices();
            // The sixth factory argument is null; none of the paths exercised below needs it.
            var wizard = new SuperSpeedPackSellingWizardFactory(_pack, _host, prices, prices, new KeyValidationTexts(), null,
                _host, _host, _host, _host, _host, _host.PaymentSystem("paypal"), _host, _host, new PackOffersFactory(prices),
                new DefaultOfferDesignProvider(), _host, _host, _host, _host.PaymentSystem("fastspring"),
                _host.PaymentSystem("inapp")).CreateInstance();
            wizard.Completed += () => _completed++;
            return wizard;
        }

        [Theory]
        [InlineData(false, "fastspring")]
        [InlineData(true, "inapp")]
        public void FactorySellsTheOfferByPayPalThenTheDiscountByCard(bool inAppCompatible, string cardSystem)
        {
            // false pairs with fastspring and true with inapp, and only the discount's card
            // payment changes between the rows.
            _host.InAppCompatible = inAppCompatible;
            Create().Start();
            Assert.True(Container.OfferViewModel.IsVisible);

            Container.OfferViewModel.SelectedOfferType = OfferType.Actual;
            Container.OfferViewModel.PayPalCommand.Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.EnterKeyViewModel.Key = "ABC";
            Assert.True(Container.EnterKeyViewModel.IsCrossVisible);
            // The typed ABC key is checked, and then closing key entry opens the discount offer.
            Container.CloseCommand.Execute(null);
            Assert.True(Container.DiscountOfferViewModel.IsVisible);
            Container.DiscountOfferViewModel.PayWithCardCommand.Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.CloseCommand.Execute(null);

            // The PayPal offer product is fixed by the Actual selection, and the system for the
            // FiftyOff discount follows the row.
            Assert.Equal(new[] { "pay paypal SuperSpeedPack2Lifetimeuds", "pay " + cardSystem + " FiftyOffSuperSpeedPack" }, _host.Payments);
            Assert.Contains("check ABC", _host.Log);
            Assert.Equal(1, _completed);
        }

        [Fact]
        public void InstalledPackShowsItsKeyUnchecked()
        {
            // An installed pack opens on key entry, filled with the installed key, which is never
            // checked.
            _pack.IsInstalled = true;
            Create().Start();

            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Assert.Equal("INSTALLED-KEY", Container.EnterKeyViewModel.Key);
            Assert.DoesNotContain("check INSTALLED-KEY", _host.Log);
        }

        [Fact]
        public void ClosingCompletesAtOnceWhenTheBusinessFeatureSkipsTheDiscount()
        {
            // With the discount off, the first close completes the wizard at once.
            _host.ShowDiscount = false;
            Create().Start();

            Container.CloseCommand.Execute(null);

            Assert.False(Container.DiscountOfferViewModel.IsVisible);
            Assert.Equal(1, _completed);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TypedKeyIsAcceptedOrReactivated(bool reactivate)
        {
            // Only one flag is set at a time, so each row exercises exactly one key path.
            _host.AcceptKeys = !reactivate;
            _host.ReactivateKeys = reactivate;
            Create().Start();

            Container.OfferViewModel.AlreadyHaveKeyCommand.Execute(null);
            Container.EnterKeyViewModel.Key = "KEY";
            (reactivate ? Container.EnterKeyViewModel.ReactivateKeyCommand : Container.EnterKeyViewModel.EnterKeyCommand).Execute(null);

            Assert.Equal("KEY", _pack.ActivatedKey);
            Assert.Contains("activation sent KEY", _host.Log);
            Assert.Contains("close PackStateViewModel", _host.Log);
            Assert.Equal(!reactivate, _host.Log.Contains("success dialog"));
            // Only acceptance raises Completed; reactivation ends by closing the container.
            Assert.Equal(reactivate ? 0 : 1, _completed);
        }
    }
}
