/*
 * Factory whose single parameterless method returns a web pack selling wizard.
 */
namespace Monetization.Wizards.Web
{
    public interface IWebPackSellingWizardFactory
    {
        IWebPackSellingWizard CreateInstance();
    }
}
