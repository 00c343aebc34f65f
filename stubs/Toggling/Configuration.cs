// Stand-in for the host program's Toggling.Configuration.
namespace Toggling
{
    public static class Configuration
    {
        public static bool IsEnabled<T>()
        {
            return ToggleSetting.IsOn<T>();
        }
    }
}
