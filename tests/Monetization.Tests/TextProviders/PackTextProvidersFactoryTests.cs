/*
 * Runs one theory over four pack text factories, checking that each hands out the forms and
 * features text providers of its own pack.
 */
using System;
using System.Collections.Generic;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Wizards;
using Xunit;

namespace Monetization.Tests.TextProviders
{
    public class PackTextProvidersFactoryTests
    {
        /// <summary>
        /// Each row holds a factory plus the exact types expected from its two create methods.
        /// Adding a row is how a new pack factory gets covered.
        /// </summary>
        public static IEnumerable<object[]> Factories()
        {
            yield return new object[] { new GoldPackTextProvidersFactory(), typeof(GoldPackFormsTextProvider), typeof(GoldPackFeaturesTextProvider) };
            yield return new object[] { new Mp3PackTextProvidersFactory(), typeof(Mp3PackFormsTextProvider), typeof(Mp3PackFeaturesTextProvider) };
            yield return new object[] { new RemoveBrandingPackTextProvidersFactory(), typeof(RemoveBrandingPackFormsTextProvider), typeof(RemoveBrandingPackFeaturesTextProvider) };
            // The mega pack factory takes a purchase-form source. FromMenu is the source tested
            // here, and it is expected to yield the trial forms and features providers.
            yield return new object[] { new MegaPackEverywhereTextProvidersFactory(MegaPackPurchaseFormSource.FromMenu),
                                        typeof(MegaPackEverywhereTrialFormsTextProvider), typeof(MegaPackEverywhereTrialFeaturesTextProvider) };
        }

        [Theory]
        [MemberData(nameof(Factories))]
        public void FactoryGivesItsPacksFormsAndFeatures(IPackTextProvidersFactory factory, Type forms, Type features)
        {
            // Assert.IsType demands the exact type, so a subclass of the expected provider would
            // fail the test.
            Assert.IsType(forms, factory.CreatePackFormsTextProvider());
            Assert.IsType(features, factory.CreatePackFeaturesTextProvider());
        }
    }
}
