/*
 * Declares the same members and handler interfaces as IInfinitePackSellingWizard under a separate
 * Stripe-named type: barrier-optional start methods, ShowEnterKeyInstalled and Completed.
 */
using System;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.InfinitePackWithStripe
{
    public interface IInfinitePackSellingWizardWithStripe : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IBarrierHandler
    {
        void StartWithoutBarrier();
        void Start();

        void ShowEnterKeyInstalled();

        event Action Completed;
    }
}
