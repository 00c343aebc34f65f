/*
 * Gives access to the super sale pack UI service spy used by a super sale selling wizard.
 */
namespace Monetization.Wizards
{
    public interface ISuperSalePackSellingWizardSpy
    {
        Services.SuperSale.ISuperSalePackUiServiceSpy PackSaleUiService { get; }
    }
}
