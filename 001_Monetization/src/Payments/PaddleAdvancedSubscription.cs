/*
 * A mutable pair of prices for a Paddle subscription: one for the first period and one for each
 * later period.
 */
namespace Monetization.Payments
{
    public class PaddleAdvancedSubscription : IAdvancedSubscription
    {
        public decimal FirstPeriodPrice { get; set; }
        public decimal NextPeriodPrice { get; set; }
    }
}
