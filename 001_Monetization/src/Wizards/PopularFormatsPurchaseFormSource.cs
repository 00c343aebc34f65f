/*
 * Purchase form sources that PopularFormatsSellingWizardCompleted passes to its subscribers.
 */
namespace Monetization.Wizards
{
    public enum PopularFormatsPurchaseFormSource
    {
        FromAvi,
        FromMp4,
        FromDvd
    }
}
