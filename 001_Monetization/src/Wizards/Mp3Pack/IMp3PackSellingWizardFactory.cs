/*
 * Factory whose single parameterless method returns an mp3 pack selling wizard.
 */
namespace Monetization.Wizards.Mp3Pack
{
    public interface IMp3PackSellingWizardFactory
    {
        IMp3PackSellingWizard CreateInstance();
    }
}
