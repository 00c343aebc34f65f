/*
 * Shopping cart analytics for cart opened (with whether Stripe is used) and pay clicked. Both tag
 * the offer type and whether this is a discount sale.
 */
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public interface IStripeShoppingCartAnalyticsSender
    {
        void SendOpenShoppingCartEvent(bool useStripe, OfferType offerType, bool isDiscountSelling);
        void SendClickPayEvent(OfferType offerType, bool isDiscountSelling);
    }
}
