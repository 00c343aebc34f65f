/*
 * Fills the base form texts for one pack in its constructor: header, top text, two description
 * rows and both payment button labels. The per-offer description texts are not set here, so they
 * keep the defaults assigned by PackFormsTextProviderBase.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public class ConversionPremiumPackFormsTextProvider : PackFormsTextProviderBase
    {
        public ConversionPremiumPackFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPack;
            PurchaseBodyTopText = Resources.Monetization.FVDConvertToMp3AndAvi;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText =
                                                Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.PayWithCardButtonText;
        }
    }
}
