/*
 * Records the last key activation time; it takes no argument, so the implementation supplies the
 * time.
 */
namespace Monetization.Services
{
    public interface ILastKeyActivationInfoSetter
    {
        void SetLastKeyActivationTime();
    }
}
