/*
 * Builds a pack container and its four child view models through the pack view models factory,
 * using one unlimited Mp3 pack offer. It then checks that switching between children leaves only
 * the last chosen one visible.
 */
using System.Linq;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Xunit;

namespace Monetization.Tests.ViewModels
{
    public class PackStateViewModelTests
    {
        [Fact]
        public void SwitchToKeepsOnlyTheChosenChildVisible()
        {
            var offers = new[] { new Offer(5m, Products.Mp3PackLifetimeuds, PackType.Mp3Pack, OfferType.Unlimited, Currency.Eur) };
            var factory = new PackViewModelsFactory(new KeyValidationTexts(), new Mp3PackFormsTextProvider(),
                new Mp3PackFeaturesTextProvider(), new DefaultOfferDesignProvider(), DiscountOfferViewModelFactory.GetStub(), offers);
            // The children are created by the factory and assigned to the container's slots, so
            // SwitchTo acts on these four.
            var container = factory.CreatePackContainerViewModel();
            container.OfferViewModel = factory.CreateOfferViewModel();
            container.DiscountOfferViewModel = factory.CreateDiscountOfferViewModel();
            container.EnterKeyViewModel = factory.CreateEnterKeyViewModel();
            container.WaitingKeyViewModel = factory.CreateWaitingKeyViewModel();
            var children = new IViewModelWithVisibility[]
                { container.OfferViewModel, container.DiscountOfferViewModel, container.EnterKeyViewModel, container.WaitingKeyViewModel };

            // Switching twice checks that the earlier choice, OfferViewModel, is hidden again once
            // EnterKeyViewModel is chosen.
            container.SwitchTo(container.OfferViewModel);
            container.SwitchTo(container.EnterKeyViewModel);

            // The order follows the children array: offer, discount offer, enter key, waiting key.
            Assert.Equal(new[] { false, false, true, false }, children.Select(child => child.IsVisible));
        }
    }
}
