/*
 * Premium pack selling wizard that handles offer, close, enter-key, barrier and gift results. It
 * starts with or without a barrier, exposes its state and raises Completed.
 */
using System;
using Monetization.Packs.Downloader;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.Downloader
{
    public interface IPremiumPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IBarrierHandler, IGiftHandler
    {
        event Action Completed;

        void Start();
        void StartWithBarrier();

        PremiumPackSellingState State { get; }
    }
}
