/*
 * Gives access to the already-have-key UI service spy of that wizard.
 */
using Monetization.Services;

namespace Monetization.Wizards
{
    public interface IAlreadyHaveKeyWizardSpy
    {
        IAlreadyHaveKeyUiServiceSpy AlreadyHaveKeyUiService { get; }
    }
}
