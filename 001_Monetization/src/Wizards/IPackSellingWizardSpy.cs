/*
 * Gives access to the pack sale UI service spy used by a pack selling wizard.
 */
using Monetization.Services;

namespace Monetization.Wizards
{
    public interface IPackSellingWizardSpy
    {
        IPackSaleUiServiceSpy PackSaleUiService { get; }
    }
}
