/*
 * Sets the base form texts and then points every per-offer text at the two general description
 * rows, so all offers share the same wording.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public class MegaPackNewDesignFormsTextProvider : PackFormsTextProviderBase
    {
        public MegaPackNewDesignFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCMegaPackPurchaseHeader;

            PurchaseBodyTopText = Resources.Monetization.FVCMegaPackNewDesignPurchaseBodyTop;
            
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;

            // These copies must follow the assignments above. If they were moved earlier, they
            // would copy null, because the description properties have no initializer. Later
            // changes to PurchaseBodyDescriptionText do not update them, because each property
            // holds the reference it was given here.
            DescriptionTextForUnlimitedOffer = PurchaseBodyDescriptionText;
            DescriptionTextForMonthSubscriptionOffer = PurchaseBodyDescriptionText;
            DescriptionTextForWeekSubscriptionOffer = PurchaseBodyDescriptionText;

            AdditionalDescriptionTextForUnlimitedOffer = PurchaseBodyAdditionalDescriptionText;
            AdditionalDescriptionTextForSubscriptionOffer = PurchaseBodyAdditionalDescriptionText;
        }
    }
}
