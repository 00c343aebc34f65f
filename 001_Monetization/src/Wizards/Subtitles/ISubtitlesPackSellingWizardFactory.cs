/*
 * Creates a subtitles pack selling wizard for the purchase form source that opened it.
 */
namespace Monetization.Wizards.Subtitles
{
    public interface ISubtitlesPackSellingWizardFactory
    {
        ISubtitlesPackSellingWizard CreateInstance(SubtitlesPackPurchaseFormSource purchaseFormSource);
    }
}
