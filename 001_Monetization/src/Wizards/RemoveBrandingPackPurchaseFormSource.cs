/*
 * Places from which a remove-branding pack purchase form can be opened.
 */
namespace Monetization.Wizards
{
    public enum RemoveBrandingPackPurchaseFormSource
    {
        FromMenu,
        FromOutputProperties,
        FromPopupNotification,
        FromAfterConversionPopup,
        FromPlayerAfterConversion,
        FromConversion
    }
}
