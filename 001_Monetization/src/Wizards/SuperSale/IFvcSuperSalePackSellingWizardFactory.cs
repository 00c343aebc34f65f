/*
 * Factory whose single parameterless method returns an Fvc super sale pack selling wizard.
 */
namespace Monetization.Wizards.SuperSale
{
    public interface IFvcSuperSalePackSellingWizardFactory
    {
        IFvcSuperSalePackSellingWizard CreateInstance();
    }
}
