/*
 * Names the kinds of offer, such as initial, discount, exit, trial or subscription lengths, that
 * an Offer carries as its Type.
 */
namespace Monetization.Payments
{
    public enum OfferType
    {
        Actual,
        Discount,
        Exit,
        Final,
        Initial,
        LongSubscription,
        MegaPack_1_Year_With_Updates,
        MegaPack_Unlimited_Updates,
        OneYear,
        RegularSubscription,
        ShortSubscription,
        SuperSaleCoupon,
        TrialSubscription,
        Unlimited,
        UnlimitedSubscription,
        Year
    }
}
