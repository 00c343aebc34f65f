// Stand-in for the host program's split test SplitTesting.Tests.AdvancedCrossSaleSplitTest.
namespace SplitTesting.Tests
{
    public class AdvancedCrossSaleSplitTest
    {
        public enum Groups
        {
            Disabled, Enabled
        }
    }
}
