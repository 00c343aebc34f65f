/*
 * Places from which a mega pack purchase form can be opened. The factory takes one when it creates
 * a wizard, and StartMegaPackEverywhereSellingWizard takes one too.
 */
namespace Monetization.Wizards
{
    public enum MegaPackPurchaseFormSource
    {
        FromMenu,
        FromAds,
        FromMainWindowButton,
        FromWizard,
        FromCustomWatermark,
        FromBanner,
        FromFormatProperties,
        FromNotificationPopup,
        FromTrayOffer,
        FromExit,
        FromConversion,
        FromConversionRemoveLogo,
        FromPasteUrl,
        FromMp3Offerwall,
        FromEditor,
        FromAddSubtitles,
        FromEditorButton
    }
}
