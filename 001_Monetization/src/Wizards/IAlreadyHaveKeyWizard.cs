/*
 * Wizard for users who already have a key; Start begins it and it handles its own results.
 */
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IAlreadyHaveKeyWizard : IAlreadyHaveKeyResultHandler
    {
        void Start();
    }
}
