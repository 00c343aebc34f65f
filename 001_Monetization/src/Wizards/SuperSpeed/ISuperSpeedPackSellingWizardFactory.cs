/*
 * Creates either the regular super speed wizard or a one-click-to-checkout wizard, each from its
 * own method.
 */
namespace Monetization.Wizards.SuperSpeed
{
    public interface ISuperSpeedPackSellingWizardFactory
    {
        ISuperSpeedPackSellingWizard CreateInstance();
        IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance();
    }
}
