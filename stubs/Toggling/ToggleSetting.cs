// Stand-in for the host program's toggle storage: a toggle is on when the environment variable
// TOGGLE_<toggle class name> is "true".
using System;

namespace Toggling
{
    internal static class ToggleSetting
    {
        public static bool IsOn<T>()
        {
            return string.Equals(Environment.GetEnvironmentVariable("TOGGLE_" + typeof(T).Name), "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
