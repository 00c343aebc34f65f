/*
 * Wizard that sells a pack through an exit offer and handles offer, close and enter-key results.
 * Besides Completed, it raises separate events when the offer is declined or accepted.
 */
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.ResultHandlers;
using System;

namespace Monetization.Wizards.ExitOffer
{
    public interface IPackThroughExitOfferSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        event Action OfferDeclined;
        event Action OfferAccepted;

        void Start();
    }
}
