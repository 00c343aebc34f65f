/*
 * Creates the exit offer container and its screens. Its offer is an ISingleOfferViewModel, not the
 * multi-offer IOfferViewModel.
 */
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    public interface IExitOfferSaleViewModelsFactory
    {
        IExitOfferStateViewModel CreatePackContainerViewModel();
        IEnterKeyViewModel CreateEnterKeyViewModel();
        ISingleOfferViewModel CreateOfferViewModel();
        IWaitingKeyViewModel CreateWaitingKeyViewModel();
    }
}
