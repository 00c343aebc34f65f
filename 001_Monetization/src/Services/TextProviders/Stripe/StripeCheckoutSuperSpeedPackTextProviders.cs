/*
 * Groups four checkout text providers for one pack as nested classes. Each is exposed through a
 * static property holding a single shared instance, created when the static class is first
 * initialized. Every nested class returns its title and footer from resources on each property
 * read, and all four return one shared description resource. The popup texts come from
 * StripeCheckoutTextProviderBase, whose constructor reads them once, when each static instance is
 * built. StripeCheckoutTextProviderFactory hands these instances out, so every caller shares them.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.Stripe
{
    public static class StripeCheckoutSuperSpeedPackTextProviders
    {
        #region OneWeekSubscriptionTextProvider

        /// <summary>
        /// A get-only static with an initializer, so every read returns the same instance.
        /// </summary>
        public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();

        public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutSuperSpeedOneWeekTitle;
                }
            }

            /// <summary>
            /// All four providers return the same features resource, so editing it changes the
            /// checkout description of every plan.
            /// </summary>
            public override string Description
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutSuperSpeedFeatures;
                }
            }

            public override string CheckoutFooter
            {
                get { return Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel; }
            }
        }

        #endregion

        #region OneMonthSubscriptionTextProvider

        /// <summary>
        /// Shared instance for the month plan; it differs from OneWeek only in its title and
        /// renewal footer resources.
        /// </summary>
        public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();

        public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutSuperSpeedOneMonthTitle;
                }
            }

            public override string Description
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutSuperSpeedFeatures;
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

        public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

        public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutSuperSpeedUnlimitedTitle;
                }
            }

            public override string Description
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutSuperSpeedFeatures;
                }
            }

            /// <summary>
            /// The unlimited plan has no renewal footer and returns an empty string rather than
            /// null.
            /// </summary>
            public override string CheckoutFooter
            {
                get { return string.Empty; }
            }
        }

        #endregion

        #region SaleTextProvider

        public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

        public class SaleTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutSuperSpeedSaleTitle;
                }
            }

            public override string Description
            {
                get
                {
                    return Resources.Monetization.StripeCheckoutSuperSpeedFeatures;
                }
            }

            /// <summary>
            /// Like Unlimited, the sale footer is empty, so only the week and month plans show a
            /// renewal label.
            /// </summary>
            public override string CheckoutFooter
            {
                get { return string.Empty; }
            }
        }

        #endregion
    }
}
