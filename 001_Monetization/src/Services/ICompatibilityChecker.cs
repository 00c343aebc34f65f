/*
 * A single yes-or-no check, where IsCompatible returns the implementation's verdict as a bool.
 */
namespace Monetization.Services
{
    public interface ICompatibilityChecker
    {
        bool IsCompatible();
    }
}
