/*
 * Offer view model that adds exactly one IOffer to the shared offer view model base.
 */
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public interface ISingleOfferViewModel : IOfferViewModelBase
    {
        IOffer Offer { get; }
    }
}
