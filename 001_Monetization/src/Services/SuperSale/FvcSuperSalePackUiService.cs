/*
 * Extends FvdSuperSalePackUiService with a Stripe cart that is shown and closed in its own
 * navigator window. The cart it shows is recorded in the base's ShoppingCartViewModel.
 */
using Common.DravotoDialogs;
using Common.Services;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    public class FvcSuperSalePackUiService : FvdSuperSalePackUiService, IFvcSuperSalePackUiService
    {
        /// <summary>
        /// Holds its own reference to the navigator because the base class keeps its field private.
        /// Both references are to the same navigator passed in.
        /// </summary>
        private readonly INavigator _navigator;

        public FvcSuperSalePackUiService(ISuperSalePackViewModelsFactory viewModelsFactory, INavigator navigator, INotifyDialogShower dialogShower)
            : base(viewModelsFactory, navigator, dialogShower)
        {
            _navigator = navigator;
        }

        public void ShowStripeShoppingCart(IShoppingCartViewModel shoppingCartViewModel, IStripeShoppingCartHandler stripeShoppingCartHandler)
        {
            // Recorded before showing, through the protected setter on the base class. Closing the
            // cart does not clear it.
            ShoppingCartViewModel = shoppingCartViewModel;
            ViewModelBindings.ShowShoppingCart(_navigator, shoppingCartViewModel, stripeShoppingCartHandler);
        }

        public void CloseStripeShoppingCart(IShoppingCartViewModel viewModel)
        {
            _navigator.Close(viewModel);
        }
    }
}
