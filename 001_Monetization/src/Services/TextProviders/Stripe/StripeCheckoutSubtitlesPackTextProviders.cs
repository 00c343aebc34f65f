/*
 * Provides Stripe checkout texts for the subtitles pack's four offers: one week, one month,
 * unlimited and sale. Each offer is a nested subclass of StripeCheckoutTextProviderBase exposed
 * through a static get-only property, so one instance per offer is shared. Getters re-read the
 * resources on every access. All four share one features description.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
  public static class StripeCheckoutSubtitlesPackTextProviders
  {
    public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();

    public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutSubtitlesPackOneWeekTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutSubtitlesPackFeatures;
      /// <summary>
      /// Recurring offers end with the shared renewal label for their period.
      /// </summary>
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();

    public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutSubtitlesPackOneMonthTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutSubtitlesPackFeatures;
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

    public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutSubtitlesPackUnlimitedTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutSubtitlesPackFeatures;
      /// <summary>
      /// Unlimited and sale are not renewed, so their footer is an empty string.
      /// </summary>
      public override string CheckoutFooter => string.Empty;
    }

    public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

    public class SaleTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutSubtitlesPackSaleTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutSubtitlesPackFeatures;
      public override string CheckoutFooter => string.Empty;
    }
  }
}
