/*
 * An IOfferDesignProvider that returns OfferDesign.MegaPackEverywhere on every call.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public class MegaPackEverywhereOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.MegaPackEverywhere;
        }
    }
}
