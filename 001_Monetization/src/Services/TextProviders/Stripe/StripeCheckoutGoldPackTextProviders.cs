/*
 * Provides Stripe checkout texts for the gold pack's five offers: one week, one month, unlimited,
 * sale and exit. Each offer is a nested subclass of StripeCheckoutTextProviderBase exposed through
 * a static get-only property, so all callers share one instance per offer. The getters are
 * expression-bodied, so every read looks the resource up again instead of caching the string. The
 * text therefore follows the UI culture current at the time of reading.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
  public static class StripeCheckoutGoldPackTextProviders
  {
    /// <summary>
    /// Created once, when the class's static state is initialized; the same instance is returned on
    /// every read.
    /// </summary>
    public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();

    public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutGoldPackOneWeekTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutGoldPackFeatures;
      /// <summary>
      /// Recurring offers end with a renewal label that matches their period. The one-week and
      /// one-month labels are shared with the other packs' recurring offers.
      /// </summary>
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();

    public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutGoldPackOneMonthTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutGoldPackFeatures;
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

    public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutGoldPackUnlimitedTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutGoldPackFeatures;
      /// <summary>
      /// Unlimited, sale and exit offers have no renewal, so their footer is an empty string rather
      /// than null.
      /// </summary>
      public override string CheckoutFooter => string.Empty;
    }
    
    public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

    public class SaleTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutGoldPackSaleTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutGoldPackFeatures;
      public override string CheckoutFooter => string.Empty;
    }

    public static IStripeCheckoutTextProvider Exit { get; } = new ExitTextProvider();

    public class ExitTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutGoldPackExitOfferTitle;
      /// <summary>
      /// The exit offer is the only gold offer with its own feature list; the other four share a
      /// single features resource.
      /// </summary>
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutGoldPackExitOfferFeatures;
      public override string CheckoutFooter => string.Empty;
    }
  }
}
