// Stand-in for the host program's Toggling.IncompleteFeatures.
namespace Toggling
{
    public static class IncompleteFeatures
    {
        public static bool IsEnabled<T>()
        {
            return ToggleSetting.IsOn<T>();
        }
    }
}
