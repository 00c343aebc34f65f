/*
 * Sets the six base form texts from resources in the constructor. The five per-offer texts are not
 * touched and keep their base defaults.
 */
using Common.Tools;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    public class SuperSpeedPackFormsTextProvider : PackFormsTextProviderBase
    {
        public SuperSpeedPackFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterSuperSpeedPack;
            
            PurchaseBodyTopText = Resources.Monetization.FVCSuperSpeedPack;
            
            // The first description row fills the format resource's first placeholder with 80.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
