/*
 * Checkout texts: title, description and footer, plus the error, success and loading popup
 * messages.
 */
namespace Monetization.Services.TextProviders.Checkout
{
    public interface ICheckoutTextProvider
    {
        string Title { get; }
        string Description { get; }
        string CheckoutFooter { get; }
        string ErrorPopupText { get; }
        string SuccessPopupText { get; }
        string LoadingPopupText { get; }
    }
}
