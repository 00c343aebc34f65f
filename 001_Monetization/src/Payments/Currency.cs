/*
 * The three currencies an offer can be priced in.
 */
namespace Monetization.Payments
{
    public enum Currency
    {
        Usd,
        Eur,
        Gbp
    }
}
