/*
 * One-click-to-checkout wizard that handles already-have-key results, begins with Start and raises
 * Completed.
 */
using System;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IOneClickToCheckoutSellingWizard : IAlreadyHaveKeyResultHandler
    {
        event Action Completed;

        void Start();
    }
}
