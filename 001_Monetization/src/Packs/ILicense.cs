/*
 * Describes a license through its key, four yes/no checks on that key, and whether it may be used
 * on this PC.
 */
namespace Monetization.Packs
{
    public interface ILicense
    {
        bool IsKeyValid();
        bool IsKeyExpired();
        bool IsKeyBlacklisted();
        bool IsKeyActivatedOnAnotherPC();

        string Key { get; }
        bool CanBeUsedOnThisPc { get; }
    }
}
