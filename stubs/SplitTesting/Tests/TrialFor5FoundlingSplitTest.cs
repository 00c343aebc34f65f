// Stand-in for the host program's split test SplitTesting.Tests.TrialFor5FoundlingSplitTest.
namespace SplitTesting.Tests
{
    public class TrialFor5FoundlingSplitTest
    {
        public enum Groups
        {
            Disabled, Enabled
        }
    }
}
