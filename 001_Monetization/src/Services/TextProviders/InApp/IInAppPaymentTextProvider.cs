/*
 * Title text for the in-app payment view.
 */
namespace Monetization.Services.TextProviders.InApp
{
    public interface IInAppPaymentTextProvider
    {
        string Title { get; }
    }
}
