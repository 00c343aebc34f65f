/*
 * Sets the header, top text, description rows and button labels from resources in the constructor.
 * The per-offer texts keep the base defaults.
 */
using Common.Tools;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    public class FvdRemoveBrandingPackFormsTextProvider : PackFormsTextProviderBase
    {
        public FvdRemoveBrandingPackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPackFull;
            PurchaseBodyTopText = Resources.Monetization.FVDRemoveBranding;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            // The card button uses the generic buy label rather than the pay-with-card resource.
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
