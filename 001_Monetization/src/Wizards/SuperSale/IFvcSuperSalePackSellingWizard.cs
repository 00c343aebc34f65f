/*
 * Fvc super sale pack selling wizard started by Start. It handles offer, close and enter-key
 * results, exposes its Fvc-specific state and raises Completed.
 */
using Monetization.Packs.SuperSale;
using Monetization.ResultHandlers;
using System;

namespace Monetization.Wizards.SuperSale
{
    public interface IFvcSuperSalePackSellingWizard
        : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();

        FvcSuperSalePackSellingState State { get; }
    }
}
