/*
 * Web pack selling wizard that handles offer, close and enter-key results. Besides Start it offers
 * ShowEnterKeyInstalled, and it exposes its state and raises Completed.
 */
using System;
using Monetization.Packs.WebWithFastSpring;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Wizards.Web
{
    public interface IWebPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        void Start();

        void ShowEnterKeyInstalled();

        event Action Completed;

        WebPackSellingState State { get; }
    }
}
