/*
 * Sets the header, top text, both description rows and the payment button labels in the
 * constructor. The per-offer texts keep their base defaults.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public class RemoveBrandingAdvancedSubscriptionFormsTextProvider : PackFormsTextProviderBase
    {
        public RemoveBrandingAdvancedSubscriptionFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterRemoveBrandingPack;
            
            PurchaseBodyTopText = Resources.Monetization.FVCRemoveBrandingPack;
            
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;

            // The first row is built by inserting 80 into the format resource's first placeholder.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);

            PayPalButtonText = Resources.Monetization.PayPalButtonText;

            PayWithCardButtonText = Resources.Monetization.PayWithCardButtonText;

            PayWithCardButtonText = Resources.Monetization.BuyButtonText;

        }
    }
}
