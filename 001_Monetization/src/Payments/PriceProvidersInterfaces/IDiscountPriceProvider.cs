/*
 * Supplies a discounted price together with the discount as a whole number.
 */
namespace Monetization.Payments.PriceProvidersInterfaces
{
    public interface IDiscountPriceProvider
    {
        decimal GetDiscountPrice();
        /// <summary>The discount in percent.</summary>
        int GetDiscount();
    }
}
