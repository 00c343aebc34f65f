using System;

namespace Monetization.Tests.TestDoubles
{
    /// <summary>
    /// Sets a split-test or toggle environment variable for the span of a using block. Tests that
    /// use it sit in the "Settings" collection, so they never run at the same time.
    /// </summary>
    internal sealed class Setting : IDisposable
    {
        private readonly string _name;

        private Setting(string name, string value)
        {
            _name = name;
            Environment.SetEnvironmentVariable(name, value);
        }

        public static Setting SplitTest<T>(string group) => new Setting("SPLITTEST_" + typeof(T).Name, group);

        public static Setting Toggle<T>() => new Setting("TOGGLE_" + typeof(T).Name, "true");

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(_name, null);
        }
    }
}
