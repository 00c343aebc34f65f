/*
 * Purchase form texts layered on the payment button labels: a header, body texts, and descriptions
 * that vary by offer kind.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public interface IPackFormsTextProvider : IPaymentsButtonTextProvider
    {
        string PurchaseHeader { get; }
        string PurchaseBodyTopText { get; }
        string PurchaseBodyDescriptionText { get; }
        string PurchaseBodyAdditionalDescriptionText { get; }
        /// <summary>
        /// The additional descriptions split into subscription and unlimited offers, while the
        /// descriptions below split further into month subscription, week subscription and
        /// unlimited.
        /// </summary>
        string AdditionalDescriptionTextForSubscriptionOffer { get; }
        string AdditionalDescriptionTextForUnlimitedOffer { get; }
        string DescriptionTextForMonthSubscriptionOffer { get; }
        string DescriptionTextForWeekSubscriptionOffer { get; }
        string DescriptionTextForUnlimitedOffer { get; }
    }
}
