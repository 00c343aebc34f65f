/*
 * Discount offer screen: one offer, its texts and a countdown time, on top of the shared offer
 * view model members.
 */
using Monetization.Payments;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    public interface IDiscountOfferViewModel : IOfferViewModelBase, IViewModelWithVisibility
    {
        IOffer Offer { get; }

        IDiscountOfferTextProvider TextProvider { get; }

        System.TimeSpan CountdownTime {get; }
    }
}
