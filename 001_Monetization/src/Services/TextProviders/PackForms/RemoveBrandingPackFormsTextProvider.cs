/*
 * Sets the header, top text, both description rows and both button labels in the constructor.
 * Unlike the advanced-subscription variant, the first description row is the plain resource with
 * no formatting. The per-offer texts keep their base defaults.
 */
using Common.Tools;

namespace Monetization.Services.TextProviders.PackForms
{
    public class RemoveBrandingPackFormsTextProvider : PackFormsTextProviderBase
    {
        public RemoveBrandingPackFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterRemoveBrandingPack;
            
            PurchaseBodyTopText = Resources.Monetization.FVCRemoveBrandingPack;
            
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
