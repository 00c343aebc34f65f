using Common.Tools.License;

namespace Monetization.Packs
{
    /// <summary>
    /// A typed key as the licence checker sees it. The checker only accepts or refuses a key, so a
    /// refused key counts as expired, blacklisted and activated elsewhere alike.
    /// </summary>
    public class License : ILicense
    {
        private readonly ILicenseChecker _licenseChecker;

        public License(ILicenseChecker licenseChecker, string key)
        {
            _licenseChecker = licenseChecker;
            Key = key;
        }

        public string Key { get; }

        public bool CanBeUsedOnThisPc => IsKeyValid();

        public bool IsKeyValid()
        {
            return _licenseChecker.CheckKey(Key, false).CanAcceptKey;
        }

        public bool IsKeyExpired()
        {
            return !IsKeyValid();
        }

        public bool IsKeyBlacklisted()
        {
            return !IsKeyValid();
        }

        public bool IsKeyActivatedOnAnotherPC()
        {
            return !IsKeyValid();
        }
    }
}
