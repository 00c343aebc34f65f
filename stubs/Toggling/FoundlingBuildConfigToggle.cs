// Stand-in for the host program's toggle Toggling.FoundlingBuildConfigToggle.
namespace Toggling
{
    public class FoundlingBuildConfigToggle
    {
    }
}
