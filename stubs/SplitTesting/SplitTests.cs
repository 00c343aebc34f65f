// Stand-in for the host program's SplitTesting.SplitTests: the group of each split test comes from
// the environment variable SPLITTEST_<test class name>; a test without one was not added.
using System;

namespace SplitTesting
{
    public static class SplitTests
    {
        public static bool WasAdded<T>()
        {
            return Environment.GetEnvironmentVariable(VariableFor<T>()) != null;
        }

        public static SplitTestGroup GetSplitTestGroupFor<T>()
        {
            return new SplitTestGroup(Environment.GetEnvironmentVariable(VariableFor<T>()));
        }

        private static string VariableFor<T>()
        {
            return "SPLITTEST_" + typeof(T).Name;
        }
    }
}
