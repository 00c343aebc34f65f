/*
 * Drives key auto-activation by hand: starting marks it running and logs "polling", and nothing
 * arrives until a test calls Receive or Fail, which clear IsRunning before raising KeyReceived or
 * KeyReceiveFailed.
 */
using System;
using System.Collections.Generic;
using Monetization.Services.KeyAutoActivation;

namespace Monetization.Tests.TestDoubles
{
    /// <summary>
    /// The host's key auto-activation: records its calls; a test hands it the key or the failure.
    /// </summary>
    internal class AutoActivation : IAutoActivationService
    {
        /// <summary>
        /// Only StartTryingToReceiveKey and StopTryingToReceiveKeyAfter append here; plain
        /// StopTryingToReceiveKey is not logged.
        /// </summary>
        public readonly List<string> Calls = new List<string>();

        public bool IsRunning { get; private set; }
        public string Key { get; private set; }
        public event Action<string> KeyReceived;
        public event Action KeyReceiveFailed;

        public void StartTryingToReceiveKey(Guid paramId) { IsRunning = true; Calls.Add("polling"); }
        public void StopTryingToReceiveKey() => IsRunning = false;
        /// <summary>
        /// Logs the delay in seconds, e.g. 30 seconds gives "stop after 30", and leaves IsRunning
        /// unchanged.
        /// </summary>
        public void StopTryingToReceiveKeyAfter(TimeSpan time) => Calls.Add("stop after " + time.TotalSeconds);

        public void Receive(string key)
        {
            // Key and IsRunning are set before the event so handlers already see the final state.
            Key = key;
            IsRunning = false;
            KeyReceived?.Invoke(key);
        }

        public void Fail()
        {
            IsRunning = false;
            KeyReceiveFailed?.Invoke();
        }
    }
}
