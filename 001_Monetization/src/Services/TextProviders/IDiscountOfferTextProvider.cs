/*
 * Discount offer texts: pack name, pack offer, offer text and timer text.
 */
namespace Monetization.Services.TextProviders
{
    public interface IDiscountOfferTextProvider
    {
        string PackName { get; }
        string PackOffer {get;}
        string OfferText { get; }
        string TimerText { get; }
    }
}
