/*
 * Exposes one shared Stripe checkout provider for the super sale pack. It is an unlimited offer
 * with its own title and features and an empty footer, since nothing renews.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
  public static class StripeCheckoutSuperSalePackTextProviders
  {
    public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

    public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.StripeCheckoutSuperSalePackUnlimitedTitle;
      public override string Description => global::Monetization.Resources.Monetization.StripeCheckoutSuperSalePackFeatures;
      public override string CheckoutFooter => string.Empty;
    }
  }
}
