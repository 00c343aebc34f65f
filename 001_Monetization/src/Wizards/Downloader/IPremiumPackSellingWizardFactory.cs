/*
 * Creates a premium pack selling wizard for the purchase form source it was opened from.
 */
namespace Monetization.Wizards.Downloader
{
    public interface IPremiumPackSellingWizardFactory
    {
        IPremiumPackSellingWizard CreateInstance(FvdPremiumPackPurchaseFormSource purchaseFormSource);
    }
}
