/*
 * Provides Stripe checkout texts for the mp3 pack's four offers: one week, one month, unlimited
 * and sale. Each offer is a nested provider class exposed through a static get-only property that
 * is initialized once, so callers share instances. All four use the same features description.
 * Titles differ for every offer, and only the recurring offers have a footer.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
  public static class StripeCheckoutMp3PackTextProviders
  {
    public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();

    public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutMp3PackOneWeekTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutMp3PackFeatures;
      /// <summary>
      /// The weekly and monthly renewal labels are the same resources the other packs' recurring
      /// offers use.
      /// </summary>
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();

    public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutMp3PackOneMonthTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutMp3PackFeatures;
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

    public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutMp3PackUnlimitedTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutMp3PackFeatures;
      /// <summary>
      /// Unlimited and sale are one-off purchases, so their footer is empty.
      /// </summary>
      public override string CheckoutFooter => string.Empty;
    }

    public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

    public class SaleTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutMp3PackSaleTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutMp3PackFeatures;
      public override string CheckoutFooter => string.Empty;
    }
  }
}
