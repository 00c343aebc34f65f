/*
 * Holds one license key: Save writes it, Read returns it and Delete removes it.
 */
namespace Monetization.Services
{
    public interface ILicenseStorage
    {
        void Save(string key);
        void Delete();
        string Read();
    }
}
