/*
 * Overrides three of the five per-offer description texts with offer subtitles. They are assigned
 * after the base initializers have run, so they replace the defaults.
 * PurchaseBodyAdditionalDescriptionText is never assigned and keeps the base default of null, and
 * the two additional-description texts keep their base resource defaults.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public class MegaPackEverywhereTrialFormsTextProvider : PackFormsTextProviderBase
    {
        public MegaPackEverywhereTrialFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.MegaPackBuyTitle;
            PurchaseBodyTopText = Resources.Monetization.FVCUpgradeToKingLevel;
            PurchaseBodyDescriptionText = Resources.Monetization.MegaPackLifetimePurchaseHeader;
            DescriptionTextForMonthSubscriptionOffer =
                                        Resources.Monetization.MegaPackOfferSubtitleSubscription;
            DescriptionTextForUnlimitedOffer = Resources.Monetization.MegaPackOfferSubtitleLifetime;
            DescriptionTextForWeekSubscriptionOffer = Resources.Monetization.MegaPackOfferSubtitleTrial;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
