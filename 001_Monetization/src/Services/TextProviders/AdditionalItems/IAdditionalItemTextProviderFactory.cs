/*
 * Picks the additional item text provider for a given Products value.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.AdditionalItems
{
    public interface IAdditionalItemTextProviderFactory
    {
        IAdditionalItemTextProvider GetTextProvider(Products product);
    }
}
