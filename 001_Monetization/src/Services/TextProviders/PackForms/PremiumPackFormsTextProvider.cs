/*
 * Sets the six base form texts from resources in its constructor and leaves the five per-offer
 * texts at their base defaults. The card button shows the buy label, and the header uses the
 * full-length title resource.
 */
using Common.Tools;

namespace Monetization.Services.TextProviders.PackForms
{
    public class PremiumPackFormsTextProvider : PackFormsTextProviderBase
    {
        public PremiumPackFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPackFull;
            PurchaseBodyTopText = Resources.Monetization.FVDUpgradeToKingLevel;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText =
                                                Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
