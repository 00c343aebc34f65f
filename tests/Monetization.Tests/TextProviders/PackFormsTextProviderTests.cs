using System;
using Monetization.Services.TextProviders.PackForms;
using Xunit;

namespace Monetization.Tests.TextProviders
{
    public class PackFormsTextProviderTests
    {
        [Fact]
        public void GoldFormsShowTheGoldHeaderAndTheSavingFilledIn()
        {
            var texts = new GoldPackFormsTextProvider();

            Assert.Equal("Install Dravoto Video Converter Gold Pack", texts.PurchaseHeader);
            Assert.Equal("Upgrade to King level", texts.PurchaseBodyTopText);
            Assert.Equal("Choose a plan and save up to 80%", texts.PurchaseBodyDescriptionText);
            Assert.Equal("All plans include free updates and support.", texts.PurchaseBodyAdditionalDescriptionText);
        }

        [Fact]
        public void PriceTextsKeepTheBaseDefaultsUnlessTheFormReplacesThem()
        {
            var gold = new GoldPackFormsTextProvider();
            var trial = new MegaPackEverywhereTrialFormsTextProvider();

            Assert.Equal("Billed every week", gold.DescriptionTextForWeekSubscriptionOffer);
            Assert.Equal("Billed every month", gold.DescriptionTextForMonthSubscriptionOffer);
            Assert.Equal("One payment, lifetime license", gold.DescriptionTextForUnlimitedOffer);
            Assert.Equal("Trial", trial.DescriptionTextForWeekSubscriptionOffer);
            Assert.Equal("Monthly subscription", trial.DescriptionTextForMonthSubscriptionOffer);
            Assert.Equal("Lifetime license", trial.DescriptionTextForUnlimitedOffer);
            Assert.Equal("Pay once and use it forever.", trial.AdditionalDescriptionTextForUnlimitedOffer);
            Assert.Null(trial.PurchaseBodyAdditionalDescriptionText);
        }

        [Fact]
        public void NewDesignFormsRepeatTheBodyTextsForEveryOffer()
        {
            var texts = new MegaPackNewDesignFormsTextProvider();

            Assert.Equal("Choose the plan that suits you best.", texts.DescriptionTextForWeekSubscriptionOffer);
            Assert.Equal(texts.PurchaseBodyDescriptionText, texts.DescriptionTextForUnlimitedOffer);
            Assert.Equal("All plans include free updates and support.", texts.AdditionalDescriptionTextForSubscriptionOffer);
        }

        [Theory]
        [InlineData(typeof(GoldPackFormsTextProvider), "Buy now")]
        [InlineData(typeof(InfinitePackFormsTextProvider), "Pay with card")]
        [InlineData(typeof(RemoveBrandingAdvancedSubscriptionFormsTextProvider), "Buy now")]
        public void CardButtonSaysBuyOrPayWithCardAndPayPalButtonNamesPayPal(Type form, string cardButton)
        {
            var texts = (IPackFormsTextProvider)Activator.CreateInstance(form);

            Assert.Equal(cardButton, texts.PayWithCardButtonText);
            Assert.Equal("Pay with PayPal", texts.PayPalButtonText);
        }
    }
}
