/*
 * One settable offer text for the mega pack button.
 */
namespace Monetization.Services.TextProviders
{
    public interface IMegaPackButtonTextProvider
    {
        string OfferText { get; set; }
    }
}
