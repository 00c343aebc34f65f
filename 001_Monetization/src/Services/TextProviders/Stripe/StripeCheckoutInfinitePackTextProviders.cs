/*
 * Provides Stripe checkout texts for the infinite pack's two offers, unlimited and one year, each
 * a shared static instance. Only the title differs between them: description and footer are both
 * empty strings.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
  public static class StripeCheckoutInfinitePackTextProviders
  {
    public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

    public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutInfinitePackUnlimitedTitle;
      public override string Description => string.Empty;
      public override string CheckoutFooter => string.Empty;
    }

    public static IStripeCheckoutTextProvider OneYear { get; } = new OneYearTextProvider();

    /// <summary>
    /// Even the one-year offer carries no renewal label; its footer is empty, like the unlimited
    /// one's.
    /// </summary>
    public class OneYearTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutInfinitePackOneYearTitle;
      public override string Description => string.Empty;
      public override string CheckoutFooter => string.Empty;
    }
  }
}
