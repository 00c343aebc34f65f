using System.Text;

namespace Monetization.Payments.Stripe.CardParsing
{
    public class CardParser
    {
        private const int MaxCardNumberLength = 19;
        private const int GroupLength = 4;

        /// <summary>
        /// Keeps the digits of the text, at most MaxCardNumberLength of them, in groups of four
        /// separated by single spaces.
        /// </summary>
        public CardParseResult Parse(string text)
        {
            var masked = new StringBuilder();
            var digits = 0;
            foreach (var c in text)
            {
                if (c < '0' || c > '9')
                {
                    continue;
                }
                if (digits == MaxCardNumberLength)
                {
                    break;
                }
                if (digits > 0 && digits % GroupLength == 0)
                {
                    masked.Append(' ');
                }
                masked.Append(c);
                digits++;
            }

            return new CardParseResult(masked.ToString());
        }
    }
}
