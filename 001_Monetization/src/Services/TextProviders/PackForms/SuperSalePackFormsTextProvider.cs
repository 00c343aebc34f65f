/*
 * Sets the header and button labels from resources. The three body texts are empty strings, so
 * readers get empty text rather than the base's null default.
 */
using Common.Tools;

namespace Monetization.Services.TextProviders.PackForms
{
    public class SuperSalePackFormsTextProvider : PackFormsTextProviderBase
    {
        public SuperSalePackFormsTextProvider()
        {
			PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterSuperSalePack;

			PurchaseBodyTopText = "";
			
			PurchaseBodyDescriptionText = "";
			
			PurchaseBodyAdditionalDescriptionText = "";

			PayPalButtonText = Resources.Monetization.PayPalButtonText;

			PayWithCardButtonText = Resources.Monetization.BuyButtonText;
		}
    }
}
