// Stand-in for the host program's split test SplitTesting.Tests.OptimalPriceTrialUnlimSplitTest.
namespace SplitTesting.Tests
{
    public class OptimalPriceTrialUnlimSplitTest
    {
        public enum Groups
        {
            Low, Middle, High
        }
    }
}
