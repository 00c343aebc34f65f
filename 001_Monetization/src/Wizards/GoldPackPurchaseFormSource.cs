/*
 * Places in the application from which a gold pack purchase form can be opened.
 */
namespace Monetization.Wizards
{
    public enum GoldPackPurchaseFormSource
    {
        FromMenu,
        FromAds,
        FromDvd,
        FromConversion,
        FromCustomWatermark,
        FromHalfVideoAttentionPopup
    }
}
