/*
 * Creates discount offer view models; IPackViewModelsFactory also declares the same method.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IDiscountOfferViewModelFactory
    {
        IDiscountOfferViewModel CreateDiscountOfferViewModel();
    }
}
