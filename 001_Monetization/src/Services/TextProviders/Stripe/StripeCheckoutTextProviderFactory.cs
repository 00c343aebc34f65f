/*
 * Maps an offer's product to the checkout text provider for that product, returning a static
 * instance from one of the per-pack provider classes. Products are grouped by pack, and each group
 * maps to its own set of plan providers. Any product missing from the switch falls to default and
 * yields null, so callers must check the result before using it. A null offer throws
 * NullReferenceException when offer.Product is read.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.Stripe
{
    public class StripeCheckoutTextProviderFactory : IStripeCheckoutTextProviderFactory
    {
        /// <summary>
        /// The lookup is a plain switch, with no caching or side effects in this method.
        /// </summary>
        public IStripeCheckoutTextProvider GetTextProvider(IOffer offer)
        {
            switch (offer.Product)
            {
                //FVC
                case Products.FvcPackGoldWeek:
                    // Gold maps five products and is the only group with an exit variant.
                    return StripeCheckoutGoldPackTextProviders.OneWeek;
                case Products.FvcPackGoldMonth:
                    return StripeCheckoutGoldPackTextProviders.OneMonth;
                case Products.FvcPackGold:
                    return StripeCheckoutGoldPackTextProviders.Unlimited;
                case Products.FvcPackGoldSale:
                    return StripeCheckoutGoldPackTextProviders.Sale;
                case Products.FvcPackGoldExit:
                    return StripeCheckoutGoldPackTextProviders.Exit;

                // Super speed maps four products to the four shared instances in
                // StripeCheckoutSuperSpeedPackTextProviders, and FvcPackSuperSpeed, the product
                // without a plan suffix, gets Unlimited.
                case Products.FvcPackSuperSpeedWeek:
                    return StripeCheckoutSuperSpeedPackTextProviders.OneWeek;
                case Products.FvcPackSuperSpeedMonth:
                    return StripeCheckoutSuperSpeedPackTextProviders.OneMonth;
                case Products.FvcPackSuperSpeedSale:
                    return StripeCheckoutSuperSpeedPackTextProviders.Sale;
                case Products.FvcPackSuperSpeed:
                    return StripeCheckoutSuperSpeedPackTextProviders.Unlimited;

                // C# rejects duplicate case labels, so each product maps to exactly one provider,
                // and the order of cases within a group does not matter.
                case Products.FvcPackRemoveBrandingMonth:
                    return StripeCheckoutRemoveBrandingTextProviders.OneMonth;
                case Products.FvcPackRemoveBrandingWeek:
                    return StripeCheckoutRemoveBrandingTextProviders.OneWeek;
                case Products.FvcPackRemoveBrandingSale:
                    return StripeCheckoutRemoveBrandingTextProviders.Sale;
                case Products.FvcPackRemoveBranding:
                    return StripeCheckoutRemoveBrandingTextProviders.Unlimited;

                // Mega pack maps only three products, including a six-month plan that no other
                // group has.
                case Products.FvcPackMegaPackMonth:
                    return StripeCheckoutMegaPackTextProviders.OneMonth;
                case Products.FvcPackMegaPackSubscription6Months:
                    return StripeCheckoutMegaPackTextProviders.SixMonths;
                case Products.FvcPackMegaPack:
                    return StripeCheckoutMegaPackTextProviders.Unlimited;

                case Products.FvcPackWebPackWeek:
                    return StripeCheckoutWebPackTextProviders.OneWeek;
                case Products.FvcPackWebPackMonth:
                    return StripeCheckoutWebPackTextProviders.OneMonth;
                case Products.FvcPackWebPackSale:
                    return StripeCheckoutWebPackTextProviders.Sale;
                case Products.FvcPackWebPack:
                    return StripeCheckoutWebPackTextProviders.Unlimited;

                case Products.FvcPackSubtitlesWeek:
                    return StripeCheckoutSubtitlesPackTextProviders.OneWeek;
                case Products.FvcPackSubtitlesMonth:
                    return StripeCheckoutSubtitlesPackTextProviders.OneMonth;
                case Products.FvcPackSubtitlesSale:
                    return StripeCheckoutSubtitlesPackTextProviders.Sale;
                case Products.FvcPackSubtitles:
                    return StripeCheckoutSubtitlesPackTextProviders.Unlimited;

                // The Mp3 product names do not follow the FvcPack prefix, but they map to the same
                // four plan slots: week, month, sale and unlimited.
                case Products.FvcMp3WeekSubscription:
                    return StripeCheckoutMp3PackTextProviders.OneWeek;
                case Products.FvcMp3MonthSubscription:
                    return StripeCheckoutMp3PackTextProviders.OneMonth;
                case Products.FvcMp3PackSale:
                    return StripeCheckoutMp3PackTextProviders.Sale;
                case Products.FvcMp3Pack:
                    return StripeCheckoutMp3PackTextProviders.Unlimited;

                // Super sale has a single product, mapped to that pack's Unlimited provider.
                case Products.FvcPackSuperSale:
                    return StripeCheckoutSuperSalePackTextProviders.Unlimited;

                    //FAC
                case Products.FacInfinitePackOneYearSubscription:
                    // Infinite pack is the only group with a one-year subscription provider.
                    return StripeCheckoutInfinitePackTextProviders.OneYear;
                case Products.FacInfinitePack:
                    return StripeCheckoutInfinitePackTextProviders.Unlimited;
                // Unlisted products, including any added to Products later without a matching case
                // here, return null rather than throwing.
                default:
                    return null;
            }
        }
    }
}
