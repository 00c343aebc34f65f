/*
 * Defines the shape of a checkout text provider: derived classes supply the title, description and
 * footer. The constructor fills the three popup texts from resources.
 */
using Monetization.Resources;
using Monetization.Services.TextProviders.Checkout;

namespace Monetization.Services.TextProviders.Stripe
{
    public abstract class StripeCheckoutTextProviderBase : IStripeCheckoutTextProvider
    {
        public abstract string Title { get; }
        public abstract string Description { get; }
        public abstract string CheckoutFooter { get; }

        public string ErrorPopupText {get; private set;}

        public string SuccessPopupText { get; private set; }

        public string LoadingPopupText { get; private set; }

        /// <summary>
        /// Protected, so only derived classes construct it. The popup texts are fixed at that
        /// point, and the private setters prevent later changes.
        /// </summary>
        protected StripeCheckoutTextProviderBase()
        {
            ErrorPopupText = Resources.Monetization.StripeCheckoutFailMessageBox;
            SuccessPopupText = Resources.Monetization.StripeCheckoutSuccessMessageBox;
            LoadingPopupText = Resources.Monetization.StripeCheckoutLoadingMessageBox;
        }
    }
}
