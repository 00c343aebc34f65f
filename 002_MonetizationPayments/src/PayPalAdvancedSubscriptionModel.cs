namespace Monetization.Payments
{
    public class PayPalAdvancedSubscriptionModel
    {
        //An optional billing cycle with specific period duration 
        //for the first payment following the start of the billing cycle. 
        //This setting allows the subscriber to pay a different price, 
        //for example, a promotional rate, 
        //for the start of a subscription compared 
        //to the regular price for subsequent payments. 
        public decimal FirstPaymentPrice { get; set; }
        /// <summary>
        /// Counted in FirstPeriodTimeUnit; for example, 3 with "m" means a first billing period of
        /// three months at FirstPaymentPrice.
        /// </summary>
        public int FirstPeriodLength { get; set; }
        //Time unit of a billing period. 
        //Valid values: d - Day; w - Week; m - Month; y - Year.
        public string FirstPeriodTimeUnit { get; set; }

        public decimal AfterPaymentPrice { get; set; }
    }
}
