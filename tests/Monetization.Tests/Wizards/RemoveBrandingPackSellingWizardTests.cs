/*
 * Runs the remove branding pack wizard, whose Completed event reports the purchase source; the
 * test list collects each reported source. Create starts from the output properties source and
 * checks the pipeline parameter it sets. The tests pay the discount by PayPal after the offer is
 * closed, and show that turning off the discount makes the first close complete.
 */
using System.Collections.Generic;
using System.Linq;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.RemoveBranding;
using Xunit;

namespace Monetization.Tests.Wizards
{
    public class RemoveBrandingPackSellingWizardTests
    {
        private readonly TestHost _host = new TestHost();
        /// <summary>
        /// Holds one entry for each completion, in order, so a test can check both the count and
        /// the source that was passed.
        /// </summary>
        private readonly List<RemoveBrandingPackPurchaseFormSource> _completed = new List<RemoveBrandingPackPurchaseFormSource>();

        private IPackStateViewModel Container => _host.Shown.OfType<IPackStateViewModel>().First();

        private IRemoveBrandingPackSellingWizard Create()
        {
            var prices = new TestPrices();
            var wizard = new RemoveBrandingPackSellingWizardFactory(new TestPack(), _host, prices, prices, new KeyValidationTexts(),
                _host, _host, _host, _host, _host, _host.PaymentSystem("paypal"), _host, _host, new PackOffersFactory(prices), _host,
                new DefaultOfferDesignProvider(), _host, _host, _host, _host.PaymentSystem("fastspring"),
                _host.PaymentSystem("inapp")).CreateInstance(RemoveBrandingPackPurchaseFormSource.FromOutputProperties);
            wizard.Completed += source => _completed.Add(source);
            return wizard;
        }

        [Fact]
        public void FactorySellsTheDiscountByPayPalAfterTheOfferIsClosed()
        {
            Create().Start();
            Assert.True(Container.OfferViewModel.IsVisible);
            // The FromOutputProperties source sets the pipeline parameter to
            // from_format_properities, spelled as the wizard writes it.
            Assert.Equal("from_format_properities", _host.Parameter("fvc_remove_branding_sales_pipeline"));

            // Closing the offer without paying opens the discount offer.
            Container.CloseCommand.Execute(null);
            Assert.True(Container.DiscountOfferViewModel.IsVisible);
            Container.DiscountOfferViewModel.PayPalCommand.Execute(null);
            Assert.True(Container.EnterKeyViewModel.IsVisible);
            Container.EnterKeyViewModel.Key = "ABC";
            Assert.True(Container.EnterKeyViewModel.IsCrossVisible);
            Container.CloseCommand.Execute(null);

            Assert.Equal(new[] { "pay paypal FiftyOffRemoveBrandingPack" }, _host.Payments);
            Assert.Contains("check ABC", _host.Log);
            // Single fails on zero or several completions and returns the one source, which must
            // be the source the wizard was created with.
            Assert.Equal(RemoveBrandingPackPurchaseFormSource.FromOutputProperties, Assert.Single(_completed));
        }

        [Fact]
        public void ClosingCompletesAtOnceWhenTheBusinessFeatureSkipsTheDiscount()
        {
            _host.ShowDiscount = false;
            Create().Start();

            Container.CloseCommand.Execute(null);

            Assert.False(Container.DiscountOfferViewModel.IsVisible);
            Assert.Single(_completed);
        }
    }
}
