/*
 * Exposes the super sale container view model and the shopping cart view model, for inspection.
 */
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    public interface ISuperSalePackUiServiceSpy
    {
        ISuperSalePackStateViewModel ContainerViewModel { get; }
        IShoppingCartViewModel ShoppingCartViewModel { get; }
    }
}
