/*
 * Turns payment info into a checkout link string.
 */
namespace Monetization.Payments
{
    public interface ILinkGenerator
    {
        string GenerateLinkFor(IPaymentInfo paymentInfo);
    }
}
