/*
 * Callers feed it loaded page URIs and the in-app loaded signal. It reports a detected successful
 * payment both through a flag and through an event.
 */
using System;
using Monetization.Services.InApp;

namespace Monetization.Services.InApp
{
    public interface IInAppSuccessfulPaymentDetector
    {
        bool SuccessfulPaymentDetected { get; }

        void HandleLinkLoaded(Uri loadedPageUri);
        void HandleInAppLoaded();

        event Action SuccessfulPaymentDetectedEvent;
    }
}
