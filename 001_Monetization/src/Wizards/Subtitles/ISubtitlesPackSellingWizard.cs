/*
 * Subtitles pack selling wizard started by Start. It handles offer, close and enter-key results,
 * exposes its state and raises Completed.
 */
using Monetization.Packs.Subtitles;
using Monetization.ResultHandlers;
using System;

namespace Monetization.Wizards.Subtitles
{
    public interface ISubtitlesPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();

        SubtitlesPackSellingState State { get; }
    }
}
