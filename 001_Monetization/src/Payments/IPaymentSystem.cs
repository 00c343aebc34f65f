/*
 * Starts a payment for the given payment info and returns no result.
 */
namespace Monetization.Payments
{
    public interface IPaymentSystem
    {
        void Pay(IPaymentInfo paymentInfo);
    }
}
