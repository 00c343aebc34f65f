/*
 * Gold pack selling wizard started by Start. It handles offer, close and enter-key results,
 * exposes its state and raises Completed.
 */
using Monetization.Packs.Gold;
using Monetization.ResultHandlers;
using System;

namespace Monetization.Wizards.Gold
{
    public interface IGoldPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();

        GoldPackSellingState State { get; }
    }
}
