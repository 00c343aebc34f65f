/*
 * Maps each Currency member to its display sign or to the upper-cased code used in checkout links.
 */
using System;

namespace Monetization.Payments
{
    public static class CurrencyExtensions
    {
        public static string ToCurrencySign(this Currency currency)
        {
            switch (currency)
            {
                case Currency.Usd:
                    return "$";
                case Currency.Eur:
                    return "€";
                case Currency.Gbp:
                    return "£";
                default:
                    // Reached only by a value cast from an integer that matches none of the three
                    // members.
                    throw new ArgumentOutOfRangeException(nameof(currency));
            }
        }

        /// <summary>
        /// The ISO 4217 code that the checkout pages take.
        /// </summary>
        public static string ToCurrencyCode(this Currency currency)
        {
            // The code comes from the member name, so Currency.Gbp yields GBP.
            return currency.ToString().ToUpperInvariant();
        }
    }
}
