/*
 * Provides Stripe checkout texts for the remove-branding pack's four offers: one week, one month,
 * unlimited and sale. Each is a nested subclass held in a static get-only property, created once
 * and shared. Getters re-read resources on every access. All offers share one features
 * description, while titles come from the pack's own shopping-cart resources.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
  public static class StripeCheckoutRemoveBrandingTextProviders
  {
    public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();

    public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.RemoveBrandingStripeShoppingCartWeekTitle;
      public override string Description => global::Monetization.Resources.Monetization.RemoveBrandingStripeShoppingCartFeatures;
      /// <summary>
      /// Recurring offers show the shared renewal label for their period; one-off offers leave the
      /// footer empty.
      /// </summary>
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();

    public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.RemoveBrandingStripeShoppingCartMonthTitle;
      public override string Description => global::Monetization.Resources.Monetization.RemoveBrandingStripeShoppingCartFeatures;
      public override string CheckoutFooter => global::Monetization.Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
    }

    public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

    public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
    {
      public override string Title => global::Monetization.Resources.Monetization.RemoveBrandingStripeShoppingCartUnlimitedTitle;
      public override string Description => global::Monetization.Resources.Monetization.RemoveBrandingStripeShoppingCartFeatures;
      public override string CheckoutFooter => string.Empty;
    }

    public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

    public class SaleTextProvider : StripeCheckoutTextProviderBase
    {
      /// <summary>
      /// The sale offer takes its title from the exit-offer title resource; this class has no
      /// separate sale title.
      /// </summary>
      public override string Title => global::Monetization.Resources.Monetization.RemoveBrandingStripeShoppingCartExitOfferTitle;
      public override string Description => global::Monetization.Resources.Monetization.RemoveBrandingStripeShoppingCartFeatures;
      public override string CheckoutFooter => string.Empty;
    }
  }
}
