/*
 * Creates a gold pack selling wizard for the purchase form source that opened it.
 */
namespace Monetization.Wizards.Gold
{
    public interface IGoldPackSellingWizardFactory
    {
        IGoldPackSellingWizard CreateInstance(GoldPackPurchaseFormSource purchaseFormSource);
    }
}
