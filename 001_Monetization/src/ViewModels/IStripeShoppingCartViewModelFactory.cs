/*
 * Factory that builds a shopping cart view model from the payment info passed in.
 */
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public interface IStripeShoppingCartViewModelFactory
    {
        IShoppingCartViewModel CreateViewModel(IPaymentInfo paymentInfo);
    }
}
