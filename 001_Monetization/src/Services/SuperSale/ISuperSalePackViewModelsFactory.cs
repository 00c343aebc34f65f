/*
 * Creates the super sale container plus its enter-key and single-offer screens; there is no
 * waiting-key screen.
 */
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    public interface ISuperSalePackViewModelsFactory
    {
        ISuperSalePackStateViewModel CreatePackContainerViewModel();
        IEnterKeyViewModel CreateEnterKeyViewModel();
        ISingleOfferViewModel CreateOfferViewModel();
    }
}
