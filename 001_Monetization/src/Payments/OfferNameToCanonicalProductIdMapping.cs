using System;
using System.Text.RegularExpressions;

namespace Monetization.Payments
{
    /// <summary>
    /// The store knows each product by its offer name in lower case, words joined by dashes:
    /// FvcPackGoldMonth is fvc-pack-gold-month.
    /// </summary>
    public static class OfferNameToCanonicalProductIdMapping
    {
        public static string GetCanonicalProductId(Products product)
        {
            if (product == Products.Error)
            {
                throw new InvalidOperationException("Unknown product");
            }

            var name = product.ToString().Replace("_", "-");
            return Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", "-").ToLowerInvariant();
        }
    }
}
