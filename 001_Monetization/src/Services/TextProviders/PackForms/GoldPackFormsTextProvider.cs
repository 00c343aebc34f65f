/*
 * Sets all six base form texts in the constructor and leaves the per-offer texts at their base
 * defaults.
 */
using Common.Tools;

namespace Monetization.Services.TextProviders.PackForms
{
    public class GoldPackFormsTextProvider : PackFormsTextProviderBase
    {
        public GoldPackFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterGoldPack;
            PurchaseBodyTopText = Resources.Monetization.FVCUpgradeToKingLevel;
            // The first description row is a format resource whose first placeholder receives the
            // integer 80; string.Format ignores the argument if that placeholder is absent.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
