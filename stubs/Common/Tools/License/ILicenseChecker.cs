// Stand-in for the host program's Common.Tools.License.ILicenseChecker: checks a typed pack key; the host hands one in.
namespace Common.Tools.License
{
    public interface ILicenseChecker
    {
        KeyValidationResult CheckKey(string key, bool tryRequestKey);
    }
}
