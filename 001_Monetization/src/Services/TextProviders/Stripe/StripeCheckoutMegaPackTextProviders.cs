/*
 * Provides Stripe checkout texts for the mega pack's one-month, six-month and unlimited offers.
 * Each is a nested subclass of StripeCheckoutTextProviderBase held in a static get-only property.
 * Every getter re-reads its resource, so the text follows the UI culture at the moment of reading.
 * All three offers share one feature description.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
  public static class StripeCheckoutMegaPackTextProviders
  {
    public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();

    public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.MegaPackStripeShoppingCartMonthTitle;
      public override string Description => global::Monetization.Resources.Monetization.MegaPackStripeShoppingCartFeatures;
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider SixMonths { get; } = new SixMonthsSubscriptionTextProvider();

    public class SixMonthsSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.MegaPackStripeShoppingCartSixMonthsTitle;
      public override string Description => global::Monetization.Resources.Monetization.MegaPackStripeShoppingCartFeatures;
      /// <summary>
      /// The six-month offer is the only one among these providers that uses the six-month renewal
      /// label.
      /// </summary>
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutSixMonthSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

    public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.MegaPackStripeShoppingCartUnlimitedTitle;
      public override string Description => global::Monetization.Resources.Monetization.MegaPackStripeShoppingCartFeatures;
      /// <summary>
      /// Unlimited has no renewal, so the footer is empty.
      /// </summary>
      public override string CheckoutFooter => string.Empty;
    }
  }
}
