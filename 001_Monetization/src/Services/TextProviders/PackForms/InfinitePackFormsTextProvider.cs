/*
 * Sets the six base form texts from resources when the provider is constructed, while the
 * per-offer description texts are inherited from the base defaults. The card button uses the
 * pay-with-card label, unlike the providers that show the buy label.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public class InfinitePackFormsTextProvider : PackFormsTextProviderBase
    {
        public InfinitePackFormsTextProvider() : base()
        {
            PurchaseHeader = Resources.Monetization.FACInfinitePackPurchaseHeader;
            PurchaseBodyTopText = Resources.Monetization.FACInfinitePackPurchaseBodyTop;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText =
                                                Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.PayWithCardButtonText;
        }
    }
}
