/*
 * Multi-offer screen: the list of offers, the selected offer type, and the pack features with
 * their visibility flag.
 */
using System.Collections.Generic;
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public interface IOfferViewModel : IOfferViewModelBase, IViewModelWithVisibility
    {
        IEnumerable<IOffer> Offers { get; }

        OfferType SelectedOfferType { get; set; }

        bool IsPackFeaturesVisible { get; }

        List<string> PackFeatures { get; }
    }
}
