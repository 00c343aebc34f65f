/*
 * Drives the mp3 pack wizard through its offer, discount and key entry screens, which are read
 * back from the pack state container the host records as shown. Create builds a fresh wizard and
 * counts its completions. The first test pays the selected offer by PayPal, then closes key entry,
 * then pays the discount by card. The second test shows that an installed pack opens on key entry
 * and can be closed without a payment or a completion.
 */
using System.Linq;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards.Mp3Pack;
using Xunit;

namespace Monetization.Tests.Wizards
{
    public class Mp3PackSellingWizardTests
    {
        private readonly TestHost _host = new TestHost();
        private readonly TestPack _pack = new TestPack();
        private int _completed;

        private IPackStateViewModel Container => _host.Shown.OfType<IPackStateViewModel>().First();

        private IMp3PackSellingWizard Create()
        {
            var prices = new TestPrices();
            var wizard = new Mp3PackSellingWizardFactory(_pack, _host, prices, prices, new KeyValidationTexts(), _host, _host,
                _host, _host, _host, _host.PaymentSystem("paypal"), _host, _host, _host, new PackOffersFactory(prices),
                new DefaultOfferDesignProvider(), _host, _host, _host, _host.PaymentSystem("fastspring"),
                _host.PaymentSystem("inapp")).CreateInstance();
            wizard.Completed += () => _completed++;
            return wizard;
        }

        [Fact]
        public void FactorySellsTheSelectedOfferByPayPalThenTheDiscountByCard()
        {
            Create().Start();
            Assert.True(Container.OfferViewModel.IsVisible);

            // Choosing Actual makes PayPal pay for Mp3PackLifetimeuds.
            Container.OfferViewModel.SelectedOfferType = OfferType.Actual;
            Container.OfferViewModel.PayPalCommand.Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.CloseCommand.Execute(null);
            Assert.True(Container.DiscountOfferViewModel.IsVisible);
            // The discount card payment goes through fastspring here, because the host keeps its
            // default in-app setting.
            Container.DiscountOfferViewModel.PayWithCardCommand.Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.EnterKeyViewModel.Key = "ABC";
            Assert.True(Container.EnterKeyViewModel.IsCrossVisible);
            Container.CloseCommand.Execute(null);

            // Both payments are recorded in order, and the ABC key is checked only once, on the
            // second key entry screen.
            Assert.Equal(new[] { "pay paypal Mp3PackLifetimeuds", "pay fastspring FiftyOffMp3Pack" }, _host.Payments);
            Assert.Contains("check ABC", _host.Log);
            Assert.Equal(1, _completed);
        }

        [Fact]
        public void InstalledPackShowsItsKeyUncheckedAndClosesWithoutASale()
        {
            // Installed pack: the offer is skipped and the key entry holds the installed key.
            _pack.IsInstalled = true;
            Create().Start();

            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Assert.False(Container.OfferViewModel.IsVisible);
            Assert.Equal("INSTALLED-KEY", Container.EnterKeyViewModel.Key);
            Container.CloseCommand.Execute(null);

            Assert.DoesNotContain("check INSTALLED-KEY", _host.Log);
            Assert.Empty(_host.Payments);
            // Closing from the installed-key screen does not count as a completion.
            Assert.Equal(0, _completed);
        }
    }
}
