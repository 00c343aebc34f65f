/*
 * Tries to receive a key for a Guid parameter id, and can stop now or after a delay. It reports
 * through KeyReceived, which carries the key, or through KeyReceiveFailed.
 */
using System;

namespace Monetization.Services.KeyAutoActivation
{
    public interface IAutoActivationService
    {
        bool IsRunning { get; }
        void StartTryingToReceiveKey(Guid paramId);
        void StopTryingToReceiveKey();
        event Action<string> KeyReceived;
        string Key { get; }
        event Action KeyReceiveFailed;

        void StopTryingToReceiveKeyAfter(TimeSpan time);
    }
}
