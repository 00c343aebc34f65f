using Monetization.Services.TextProviders.Checkout;

namespace Monetization.Services.TextProviders.Stripe
{
    /// <summary>
    /// The checkout texts of one Stripe plan.
    /// </summary>
    public interface IStripeCheckoutTextProvider : ICheckoutTextProvider
    {
    }
}
