namespace Monetization.Payments
{
    /// <summary>
    /// A payment system that tells whether the payment page could be opened.
    /// </summary>
    public interface IPaymentSystemWithResult
    {
        void Pay(IPaymentInfo paymentInfo, out bool result);
    }
}
