/*
 * Sets the six base form texts from resources in the constructor. The per-offer texts keep their
 * base defaults.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public class Mp3PackFormsTextProvider : PackFormsTextProviderBase
    {
        public Mp3PackFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterMp3Pack;
            
            PurchaseBodyTopText = Resources.Monetization.FVCMp3Pack;
            
            // The first row comes from a format resource, with 80 inserted at its first
            // placeholder.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
