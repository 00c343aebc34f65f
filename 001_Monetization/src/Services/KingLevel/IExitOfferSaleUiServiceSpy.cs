/*
 * Exposes the exit offer container view model and the shopping cart view model, for inspection.
 */
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    public interface IExitOfferSaleUiServiceSpy
    {
        IExitOfferStateViewModel ContainerViewModel { get; }
        IShoppingCartViewModel ShoppingCartViewModel { get; }
    }
}
