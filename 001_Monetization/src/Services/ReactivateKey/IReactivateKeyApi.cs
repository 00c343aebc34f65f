/*
 * Requests reactivation of a key for the machine identified by the guid string.
 */
using Monetization.Model;

namespace Monetization.Services.ReactivateKey
{
    public interface IReactivateKeyApi
    {
        ReactivateResponse ReactivateKeyForMachine(string key, string guid);
    }
}
