/*
 * Infinite pack selling wizard that handles offer, close, enter-key and barrier results. It starts
 * with or without a barrier, can show the enter-key-installed state and raises Completed.
 */
using System;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IInfinitePackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IBarrierHandler
    {
        void StartWithoutBarrier();
        void Start();

        void ShowEnterKeyInstalled();

        event Action Completed;
    }
}
