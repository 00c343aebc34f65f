/*
 * Provides Stripe checkout texts for the web pack's five offers: one week, one month, unlimited,
 * sale and a lifetime license with a one-week trial. Each is a nested subclass held in a static
 * get-only property and shared by all callers. The first four follow the same pattern as the other
 * packs, reading resources on every access. Among those four, only the recurring offers have a
 * footer.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
  public static class StripeCheckoutWebPackTextProviders
  {
    public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();

    public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutWebPackOneWeekTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutWebPackFeatures;
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();

    public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutWebPackOneMonthTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutWebPackFeatures;
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

    public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutWebPackUnlimitedTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutWebPackFeatures;
      public override string CheckoutFooter => string.Empty;
    }

    public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

    public class SaleTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutWebPackSaleTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutWebPackFeatures;
      public override string CheckoutFooter => string.Empty;
    }

    /// <summary>
    /// This offer's title and footer are fixed English literals, not resource lookups. Unlike the
    /// rest, they do not change with the UI culture; only its description is localized.
    /// </summary>
    public static IStripeCheckoutTextProvider OneWeekTrial { get; } = new OneWeekTrialTextProvider();

    public class OneWeekTrialTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => "Dravoto Video Converter Web Pack / Lifetime license with 1 week trial";
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutWebPackFeatures;
      /// <summary>
      /// The footer contains a \n line break and the literal tokens %price% and %date%; nothing in
      /// this class replaces them.
      /// </summary>
      public override string CheckoutFooter => "You buy 1 week trial.  You can cancel it\nduring trial period by contacting support@videotools.example.\nLast charge: %price% on %date%";
    }
  }
}
