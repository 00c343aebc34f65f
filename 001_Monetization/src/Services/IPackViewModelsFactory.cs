/*
 * Creates the pack sale container view model and each screen it holds: offer, discount offer,
 * enter key and waiting key.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IPackViewModelsFactory
    {
        IPackStateViewModel CreatePackContainerViewModel();
        IEnterKeyViewModel CreateEnterKeyViewModel();
        IOfferViewModel CreateOfferViewModel();
        IDiscountOfferViewModel CreateDiscountOfferViewModel();
        IWaitingKeyViewModel CreateWaitingKeyViewModel();
    }
}
