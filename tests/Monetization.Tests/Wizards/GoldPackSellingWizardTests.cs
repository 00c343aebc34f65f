/*
 * Drives the gold pack selling wizard, built by its factory with one TestHost standing in for most
 * dependencies, and reads its screens back from the view models the host records as shown. Each
 * test calls Create for a fresh wizard and then starts it; Create hooks Completed to a counter
 * before Start, so every completion is counted. The tests then check the payments, log lines and
 * host parameters left behind. Between them they cover card checkout followed by a discount offer
 * that is closed, a key accepted after the success dialog, and how long the source tag parameter
 * lasts.
 */
using System.Linq;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.Gold;
using Xunit;

namespace Monetization.Tests.Wizards
{
    public class GoldPackSellingWizardTests
    {
        private readonly TestHost _host = new TestHost();
        /// <summary>
        /// Number of times Completed was raised; a finished flow is expected to raise it exactly
        /// once.
        /// </summary>
        private int _completed;

        /// <summary>
        /// Picks the first pack state view model the host has shown, so it is only usable after
        /// Start; First throws while none has been shown.
        /// </summary>
        private IPackStateViewModel Container => _host.Shown.OfType<IPackStateViewModel>().First();

        private IGoldPackSellingWizard Create(GoldPackPurchaseFormSource source)
        {
            // One prices object fills both price roles, and the payment systems are named host
            // doubles, so recorded payments read as "pay <system> <product>".
            var prices = new TestPrices();
            var wizard = new GoldPackSellingWizardFactory(new TestPack(), _host, prices, prices, new KeyValidationTexts(), _host,
                _host, _host, _host, _host, _host.PaymentSystem("paypal"), _host, _host, _host, new PackOffersFactory(prices), _host,
                new DefaultOfferDesignProvider(), _host, _host, _host, _host.PaymentSystem("fastspring"),
                _host.PaymentSystem("inapp")).CreateInstance(source);
            wizard.Completed += () => _completed++;
            return wizard;
        }

        [Theory]
        [InlineData(false, "fastspring")]
        [InlineData(true, "inapp")]
        public void FactorySellsTheFirstOfferByCardThenClosesThroughTheDiscount(bool inAppCompatible, string cardSystem)
        {
            // Selects the card payment system: fastspring when false and inapp when true, as the
            // inline data pairs them.
            _host.InAppCompatible = inAppCompatible;
            Create(GoldPackPurchaseFormSource.FromMenu).Start();
            Assert.True(Container.OfferViewModel.IsVisible);

            Container.OfferViewModel.PayWithCardCommand.Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.EnterKeyViewModel.Key = "ABC";
            Assert.True(Container.EnterKeyViewModel.IsCrossVisible);
            // With a typed but unaccepted key, the first close leads to the discount offer rather
            // than ending the wizard; the second close ends it.
            Container.CloseCommand.Execute(null);
            Assert.True(Container.DiscountOfferViewModel.IsVisible);
            Container.CloseCommand.Execute(null);

            // Only the first offer is paid, and closing the discount adds no payment.
            Assert.Equal(new[] { "pay " + cardSystem + " GoldPackTorrentDevelopment2OneMonth" }, _host.Payments);
            Assert.Contains("check ABC", _host.Log);
            Assert.Equal(1, _completed);
        }

        [Fact]
        public void AcceptedKeyCompletesTheSaleOnceAfterTheSuccessDialogAndTheWizardStartsAgain()
        {
            _host.AcceptKeys = true;
            var wizard = Create(GoldPackPurchaseFormSource.FromMenu);
            // Added after Create's counter, this handler asserts that the success dialog was
            // already logged when completion is raised.
            wizard.Completed += () => Assert.Contains("success dialog", _host.Log);
            wizard.Start();

            Container.OfferViewModel.AlreadyHaveKeyCommand.Execute(null);
            Container.EnterKeyViewModel.Key = "KEY";
            Container.EnterKeyViewModel.EnterKeyCommand.Execute(null);

            Assert.Equal(1, _completed);
            // Completion clears the source parameter, and calling Start again on the same wizard
            // shows the offer again.
            Assert.Null(_host.Parameter("fvc_gold_pack_from"));
            wizard.Start();
            Assert.True(Container.OfferViewModel.IsVisible);
        }

        [Theory]
        [InlineData(GoldPackPurchaseFormSource.FromDvd, "dvdmenu")]
        [InlineData(GoldPackPurchaseFormSource.FromHalfVideoAttentionPopup, null)]
        public void SourceTagLastsFromTheOfferToCompletion(GoldPackPurchaseFormSource source, string tag)
        {
            // FromDvd sets the tag to dvdmenu, while the half-video popup source sets none, so the
            // parameter reads null.
            Create(source).Start();
            Assert.Equal(tag, _host.Parameter("fvc_gold_pack_from"));

            // The first close leaves the offer for the discount offer, and the second close
            // completes the wizard.
            Container.CloseCommand.Execute(null);
            Container.CloseCommand.Execute(null);

            Assert.Equal(1, _completed);
            Assert.Null(_host.Parameter("fvc_gold_pack_from"));
        }
    }
}
