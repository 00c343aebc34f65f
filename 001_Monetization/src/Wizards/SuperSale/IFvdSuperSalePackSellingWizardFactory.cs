/*
 * Creates either the regular Fvd super sale wizard or a one-click-to-checkout wizard, each from
 * its own method.
 */
namespace Monetization.Wizards.SuperSale
{
    public interface IFvdSuperSalePackSellingWizardFactory
    {
        IFvdSuperSalePackSellingWizard CreateInstance();
        IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance();
    }
}
