/*
 * Mp3 pack selling wizard started by Start. It handles offer, close and enter-key results, exposes
 * its state and raises Completed.
 */
using Monetization.Packs.Mp3Pack;
using Monetization.ResultHandlers;
using System;

namespace Monetization.Wizards.Mp3Pack
{
    public interface IMp3PackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();

        Mp3PackSellingState State { get; }
    }
}
