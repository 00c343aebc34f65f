/*
 * Picks in-app payment texts either by pack type or by a specific offer.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.InApp
{
    public interface IInAppPaymentTextProviderFactory
    {
        IInAppPaymentTextProvider GetTextProvider(PackType packType);
        IInAppPaymentTextProvider GetTextProvider(IOffer offer);
    }
}
