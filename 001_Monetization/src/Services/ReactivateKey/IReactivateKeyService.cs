/*
 * TryReactivateKey reports success as a bool, and validation results are handed over through a
 * separate call.
 */
using Common.Tools;

namespace Monetization.Services.ReactivateKey
{
    public interface IReactivateKeyService
    {
        bool TryReactivateKey(string key);
        void HandleKeyValidationResult(KeyValidationResult keyValidationResult);
    }
}
