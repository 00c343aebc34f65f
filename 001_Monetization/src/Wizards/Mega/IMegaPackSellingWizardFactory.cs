/*
 * Creates a mega pack selling wizard for the purchase form source that opened it.
 */
namespace Monetization.Wizards.Mega
{
    public interface IMegaPackSellingWizardFactory
    {
        IMegaPackSellingWizard CreateInstance(MegaPackPurchaseFormSource purchaseFormSource);
    }
}
