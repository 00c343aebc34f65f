/*
 * Places from which a subtitles pack purchase form can be opened.
 */
namespace Monetization.Wizards
{
    public enum SubtitlesPackPurchaseFormSource
    {
        FromMenu,
        FromAds,
        FromEditor,
        FromConversion,
        FromMainWindow
    }
}
