/*
 * Super speed pack selling wizard started by Start. It handles offer, close and enter-key results,
 * exposes its state from the FastSpring-named packs namespace and raises Completed.
 */
using System;
using Monetization.Services;
using Monetization.ResultHandlers;
using Monetization.Packs.SuperSpeedWithFastSpring;

namespace Monetization.Wizards.SuperSpeed
{
    public interface ISuperSpeedPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();

        SuperSpeedPackSellingState State { get; }
    }
}
