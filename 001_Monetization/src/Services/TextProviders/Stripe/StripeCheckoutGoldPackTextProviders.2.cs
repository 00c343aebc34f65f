using Monetization.Payments;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
    /// <summary>
    /// Checkout wording for the Gold pack, with one instance per plan. This includes an exit offer
    /// that no other pack in the factory has.
    /// </summary>
    public static class StripeCheckoutGoldPackTextProviders
    {
        #region OneWeekSubscriptionTextProvider

        /// <summary>
        /// These are public static fields, initialized once when the class is first used. The
        /// factory returns whatever instance they hold at call time.
        /// </summary>
        public static IStripeCheckoutTextProvider OneWeek = new OneWeekSubscriptionTextProvider();

        public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutGoldPackOneWeekTitle;
                }
            }

            /// <summary>
            /// Every Gold plan, exit included, returns the same feature text, so editing it changes
            /// all five checkouts.
            /// </summary>
            public override string Description
            {
                get
                {
                    return  Resources.Monetization.StripeCheckoutGoldPackFeatures;
                }
            }

            /// <summary>
            /// Only the week and month plans show a renewal label. The lifetime, sale and exit
            /// plans return an empty string.
            /// </summary>
            public override string CheckoutFooter
            {
                get { return Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel; }
            }
        }
        #endregion

        #region OneMonthSubscriptionTextProvider

        public static IStripeCheckoutTextProvider OneMonth = new OneMonthSubscriptionTextProvider();

        public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutGoldPackOneMonthTitle;
                }
            }

            public override string Description
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutGoldPackFeatures;
                }
            }

            public override string CheckoutFooter
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
                }
            }
        }
        #endregion
        #region UnlimitedTextProvider

        public static IStripeCheckoutTextProvider Unlimited = new UnlimitedTextProvider();

        public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutGoldPackUnlimitedTitle;
                }
            }

            public override string Description
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutGoldPackFeatures;
                }
            }

            public override string CheckoutFooter
            {
                // Returns an empty string rather than null, matching the sale and exit footers.
                get { return string.Empty; }
            }
        }
        #endregion

        #region SaleTextProvider

        public static IStripeCheckoutTextProvider Sale = new SaleTextProvider();

        public class SaleTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutGoldPackSaleTitle;
                }
            }

            public override string Description
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutGoldPackFeatures;
                }
            }

            public override string CheckoutFooter
            {
                get { return string.Empty; }
            }
        }
        #endregion

        #region ExitTextProvider

        /// <summary>
        /// Exit offer wording: it has its own title but shares the description and empty footer of
        /// the sale plan.
        /// </summary>
        public static IStripeCheckoutTextProvider Exit = new ExitTextProvider();

        public class ExitTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutGoldPackExitTitle;
                }
            }

            public override string Description
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutGoldPackFeatures;
                }
            }

            public override string CheckoutFooter
            {
                get { return string.Empty; }
            }
        }
        #endregion
    }
}
