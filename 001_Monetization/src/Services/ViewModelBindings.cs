/*
 * Wires view model events to result handlers, and for the shopping cart also shows it through the
 * navigator once every event is attached. The binders only subscribe and never unsubscribe, so
 * binding the same pair twice makes every click reach the handler twice. ExecuteDisabled lets code
 * change the key without that change being reported as typed.
 */
using System;
using Common.Services;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services
{
    /// <summary>
    /// Joins the view models' events to the result handlers; shared by the UI services.
    /// </summary>
    internal static class ViewModelBindings
    {
        public static void BindOffer(IOfferViewModelBase offerViewModel, IOfferResultHandler handler)
        {
            offerViewModel.OnPayPalButtonClicked += handler.HandlePayWithPayPal;
            offerViewModel.OnPayWithCardButtonClicked += handler.HandlePayWithCard;
            // The price label and the card button both end in HandlePayWithCard, so the handler
            // cannot tell them apart.
            offerViewModel.OnPayWithCardFromPriceLabelClicked += handler.HandlePayWithCard;
            offerViewModel.OnAlreadyHaveKeyButtonClicked += handler.HandleAlreadyHaveKey;
        }

        /// <summary>
        /// A key typed into the field goes to the handler; a key set while the field is disabled
        /// is not typed.
        /// </summary>
        public static void BindEnterKey(IEnterKeyViewModel enterKeyViewModel, IEnterKeyResultHandler handler)
        {
            enterKeyViewModel.PropertyChanged += (sender, e) =>
            {
                // This check on the disabled flag is what makes ExecuteDisabled work: a key
                // written inside it raises PropertyChanged while the flag is true, so it is
                // skipped.
                if (e.PropertyName == nameof(IEnterKeyViewModel.Key) && !enterKeyViewModel.IsEnterKeyFieldDisabled)
                {
                    handler.HandleKeyChanged(enterKeyViewModel.Key);
                }
            };
            enterKeyViewModel.OnAcceptButtonClicked += handler.HandleEnteredKeyAccept;
            enterKeyViewModel.OnGetKeyLinkClicked += (sender, e) => handler.HandleGetKeyLink();
            // The reactivate and free-key links pass the key that is in the field at the moment of
            // the click.
            enterKeyViewModel.OnReactivateKeyClicked += (sender, e) => handler.HandleReactivateKeyLink(enterKeyViewModel.Key);
            enterKeyViewModel.OnGetFreeKeyClicked += (sender, e) => handler.HandleGetFreeKeyLink(enterKeyViewModel.Key);
        }

        /// <summary>
        /// The cart's close button closes its window before the handler hears of it.
        /// </summary>
        public static void ShowShoppingCart(INavigator navigator, IShoppingCartViewModel cart, IStripeShoppingCartHandler handler)
        {
            cart.OnPayButtonClicked += (sender, e) => handler.HandlePayWithStripeButtonClicked(e.PaymentInfo);
            cart.OnPayWithPayPalButtonClicked += (sender, e) => handler.HandlePayWithPayPalButtonClicked(e.Offer);
            cart.ClosePressed += () =>
            {
                navigator.Close(cart);
                handler.HandleClose();
            };
            cart.CardPreCheckFail += handler.HandleCardPreCheckFail;
            cart.PaymentProcessSuccessful += (sender, e) => handler.HandlePaymentProcessSuccessful(e.PaymentInfo, e.LicenseKey);
            cart.PayPalTabOpened += (sender, e) => handler.HandlePayPalTabOpened(e.PaymentInfo);
            cart.PayPalTabClosed += handler.HandlePayPalTabClosed;
            cart.PaymentProcessFail += handler.HandlePaymentProcessFail;
            // Show comes last so every handler is attached before the cart can raise an event.
            navigator.Show(cart);
        }

        public static void ExecuteDisabled(IEnterKeyViewModel enterKeyViewModel, Action action)
        {
            enterKeyViewModel.IsEnterKeyFieldDisabled = true;
            try
            {
                action();
            }
            finally
            {
                // In finally, so the flag is cleared even when the action throws; it always ends
                // false, even if it was true before the call, so an inner call re-enables the
                // field before the outer one ends.
                enterKeyViewModel.IsEnterKeyFieldDisabled = false;
            }
        }
    }
}
