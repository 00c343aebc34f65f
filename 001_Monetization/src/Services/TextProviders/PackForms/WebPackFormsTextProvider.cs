/*
 * Sets the six base form texts from resources in the constructor, with the top text describing
 * unlimited conversion. The five per-offer texts keep their base defaults.
 */
using Common.Tools;

namespace Monetization.Services.TextProviders.PackForms
{
    public class WebPackFormsTextProvider : PackFormsTextProviderBase
    {
        public WebPackFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterWebPack;

            PurchaseBodyTopText = Resources.Monetization.FVCUnlimitedConversionForInternetVideos;
            
            // The first row inserts 80 into the format resource's first placeholder.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
