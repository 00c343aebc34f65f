/*
 * Gives access to the exit offer sale UI service spy used by an exit offer selling wizard.
 */
using Monetization.Services.KingLevel;

namespace Monetization.Wizards.ExitOffer
{
    public interface IPackThroughExitOfferSellingWizardSpy
    {
        IExitOfferSaleUiServiceSpy PackSaleUiService { get; }
    }
}
