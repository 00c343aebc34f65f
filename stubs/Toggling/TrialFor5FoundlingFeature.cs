// Stand-in for the host program's toggle Toggling.TrialFor5FoundlingFeature.
namespace Toggling
{
    public class TrialFor5FoundlingFeature
    {
    }
}
