/*
 * Joins a base URI and named values into a full checkout link string for both FastSpring payment
 * classes.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Monetization.Payments
{
    /// <summary>
    /// Appends each named value to a checkout URI as its own query parameter.
    /// </summary>
    internal static class CheckoutLink
    {
        public static string Build(Uri uri, params Tuple<string, object>[] parameters)
        {
            // Null values are skipped, and the rest are formatted invariantly and escaped, so
            // 9.99m becomes 9.99 and a space becomes %20.
            var query = string.Join("&", parameters
                .Where(p => p.Item2 != null)
                .Select(p => p.Item1 + "=" + Uri.EscapeDataString(Convert.ToString(p.Item2, CultureInfo.InvariantCulture))));
            var builder = new UriBuilder(uri);
            // An existing query comes back with its leading '?', which is trimmed before the new
            // pairs are appended after it.
            builder.Query = string.IsNullOrEmpty(builder.Query) ? query : builder.Query.TrimStart('?') + "&" + query;
            return builder.Uri.AbsoluteUri;
        }

        public static Tuple<string, object> Parameter(string name, object value)
        {
            return Tuple.Create(name, value);
        }
    }
}
