/*
 * Drives the subtitles pack wizard, created from the editor source, through its pack state
 * container. The first test pays the Final offer by card and then closes the discount. The second
 * test compares accepting a typed key with reactivating it, including the checkmark shown on key
 * entry and whether completion is raised.
 */
using System.Linq;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.Subtitles;
using Xunit;

namespace Monetization.Tests.Wizards
{
    public class SubtitlesPackSellingWizardTests
    {
        private readonly TestHost _host = new TestHost();
        private readonly TestPack _pack = new TestPack();
        private int _completed;

        private IPackStateViewModel Container => _host.Shown.OfType<IPackStateViewModel>().First();

        private ISubtitlesPackSellingWizard Create()
        {
            var prices = new TestPrices();
            var wizard = new SubtitlesPackSellingWizardFactory(_pack, _host, prices, prices, new KeyValidationTexts(), _host, _host,
                _host, _host, _host, _host.PaymentSystem("paypal"), _host, _host, new PackOffersFactory(prices),
                new DefaultOfferDesignProvider(), _host, _host, _host, _host.PaymentSystem("fastspring"),
                _host.PaymentSystem("inapp")).CreateInstance(SubtitlesPackPurchaseFormSource.FromEditor);
            wizard.Completed += () => _completed++;
            return wizard;
        }

        [Fact]
        public void FactorySellsTheSelectedOfferByCardThenClosesThroughTheDiscount()
        {
            Create().Start();
            Assert.True(Container.OfferViewModel.IsVisible);

            // Choosing Final makes the card pay for WorldwidePremiumPack2MonthTrial7M.
            Container.OfferViewModel.SelectedOfferType = OfferType.Final;
            Container.OfferViewModel.PayWithCardCommand.Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.EnterKeyViewModel.Key = "ABC";
            Assert.True(Container.EnterKeyViewModel.IsCrossVisible);
            Container.CloseCommand.Execute(null);
            // The container shows the discount offer after key entry is closed, and a second close
            // ends the wizard without another payment.
            Assert.True(Container.DiscountOfferViewModel.IsVisible);
            Container.CloseCommand.Execute(null);

            Assert.Equal(new[] { "pay fastspring WorldwidePremiumPack2MonthTrial7M" }, _host.Payments);
            Assert.Contains("check ABC", _host.Log);
            Assert.Equal(1, _completed);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TypedKeyIsAcceptedOrReactivated(bool reactivate)
        {
            _host.AcceptKeys = !reactivate;
            _host.ReactivateKeys = reactivate;
            Create().Start();

            Container.OfferViewModel.AlreadyHaveKeyCommand.Execute(null);
            Container.EnterKeyViewModel.Key = "KEY";
            // The checkmark follows the host's acceptance flag, so it is shown only when the key
            // is acceptable, and not when the key can only be reactivated.
            Assert.Equal(!reactivate, Container.EnterKeyViewModel.IsCheckmarkVisible);
            (reactivate ? Container.EnterKeyViewModel.ReactivateKeyCommand : Container.EnterKeyViewModel.EnterKeyCommand).Execute(null);

            Assert.Equal("KEY", _pack.ActivatedKey);
            Assert.Contains("activation sent KEY", _host.Log);
            Assert.Contains("close PackStateViewModel", _host.Log);
            Assert.Equal(!reactivate, _host.Log.Contains("success dialog"));
            // Reactivation activates the key and closes the container but raises no completion and
            // shows no success dialog.
            Assert.Equal(reactivate ? 0 : 1, _completed);
        }
    }
}
