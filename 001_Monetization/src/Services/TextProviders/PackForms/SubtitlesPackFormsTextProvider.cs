/*
 * Sets the six base form texts when the provider is constructed and leaves the per-offer texts at
 * their base defaults.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public class SubtitlesPackFormsTextProvider : PackFormsTextProviderBase
    {
        public SubtitlesPackFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterSubtitlesPack;
            
            PurchaseBodyTopText = Resources.Monetization.FVCSubtitlesPack;
            
            // The first row inserts 80 into the first placeholder of the format resource.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
