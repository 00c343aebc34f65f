/*
 * Checks that the parsed card's masked number keeps only digits, stops at nineteen and groups them
 * by four with spaces; twenty digits drop the final "0", giving "1234 5678 9012 3456 789".
 */
using Monetization.Payments.Stripe.CardParsing;
using Xunit;

namespace Monetization.Tests.Payments
{
    public class CardParserTests
    {
        [Theory]
        [InlineData("12345", "1234 5")]
        [InlineData(" 4a2b-4/2 ", "4242")]
        [InlineData("12345678901234567890", "1234 5678 9012 3456 789")]
        [InlineData("", "")]
        public void DigitsAreKeptInGroupsOfFourUpToNineteen(string text, string expected)
        {
            // Non-digits and spaces in the input are dropped before grouping, so " 4a2b-4/2 "
            // gives "4242".
            Assert.Equal(expected, new CardParser().Parse(text).MaskedCardNumber);
        }
    }
}
