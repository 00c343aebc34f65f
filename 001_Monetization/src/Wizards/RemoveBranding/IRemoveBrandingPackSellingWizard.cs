/*
 * Remove-branding pack selling wizard that handles offer, close and enter-key results. Unlike the
 * other wizards declared here, it raises Started, and its Completed event carries the purchase
 * form source.
 */
using System;
using Monetization.Packs.RemoveBranding;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.RemoveBranding
{
    public interface IRemoveBrandingPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action<RemoveBrandingPackPurchaseFormSource> Completed;

        event Action Started;

        void Start();

        RemoveBrandingPackSellingState State { get; }
    }
}
