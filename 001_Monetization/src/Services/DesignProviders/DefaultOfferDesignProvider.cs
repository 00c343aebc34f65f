/*
 * An IOfferDesignProvider that returns OfferDesign.Default on every call.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public class DefaultOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.Default;
        }
    }
}
