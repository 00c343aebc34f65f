/*
 * Mega pack selling wizard that handles offer, close and enter-key results. Besides Start,
 * HandlePayFromPrice takes a chosen IOffer directly; it also raises Completed.
 */
using Monetization.Packs;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.ResultHandlers;
using System;

namespace Monetization.Wizards.Mega
{
    public interface IMegaPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void HandlePayFromPrice(IOffer offer);
        void Start();
    }
}
