/*
 * Factory whose single parameterless method returns an exit offer pack selling wizard.
 */
namespace Monetization.Wizards.ExitOffer
{
    public interface IPackThroughExitOfferSellingWizardFactory
    {
        IPackThroughExitOfferSellingWizard CreateInstance();
    }
}
