/*
 * Supplies an OfferDesign, the same type that IPackStateViewModel exposes.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public interface IOfferDesignProvider
    {
        OfferDesign GetOfferDesign();
    }
}
