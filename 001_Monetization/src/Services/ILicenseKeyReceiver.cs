/*
 * Waits for a license key tied to a parameter id, either bounded by a time span or until the
 * cancellation token fires. Both methods return awaitable tasks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Monetization.Services
{
    public interface ILicenseKeyReceiver
    {
        Task<string> WaitForLicenseKey(string paramId, TimeSpan waitTime);
        Task<string> WaitForLicenseKeyAsync(string paramId, CancellationToken cancellationToken);
    }
}
