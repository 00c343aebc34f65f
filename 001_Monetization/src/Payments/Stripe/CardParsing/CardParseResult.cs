/*
 * Carries the masked card number text produced by CardParser.Parse; the value is set once in the
 * constructor.
 */
namespace Monetization.Payments.Stripe.CardParsing
{
    public class CardParseResult
    {
        public CardParseResult(string maskedCardNumber)
        {
            MaskedCardNumber = maskedCardNumber;
        }

        public string MaskedCardNumber { get; }
    }
}
