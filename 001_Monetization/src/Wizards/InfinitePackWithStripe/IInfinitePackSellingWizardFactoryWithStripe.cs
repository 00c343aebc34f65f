/*
 * Factory whose single parameterless method returns the Stripe-named infinite pack selling wizard.
 */
namespace Monetization.Wizards.InfinitePackWithStripe
{
    public interface IInfinitePackSellingWizardFactoryWithStripe
    {
        IInfinitePackSellingWizardWithStripe CreateInstance();
    }
}
