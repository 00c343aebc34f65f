/*
 * Sets the six base form texts in the constructor and leaves the per-offer texts at their base
 * defaults.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public class MegaPackEverywhereNewDesignFormsTextProvider : PackFormsTextProviderBase
    {
        public MegaPackEverywhereNewDesignFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FVCMegaPackPurchaseHeader;
            PurchaseBodyTopText = Resources.Monetization.FVCUpgradeToKingLevel;
            // The first row inserts 80 into the format resource's first placeholder, as the other
            // providers using FsAdvancedSubscriptionChoosePlanTextFirstRow do.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
