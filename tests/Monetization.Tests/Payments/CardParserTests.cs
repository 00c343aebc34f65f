using Monetization.Payments.Stripe.CardParsing;
using Xunit;

namespace Monetization.Tests.Payments
{
    public class CardParserTests
    {
        private static string Mask(string text)
        {
            return new CardParser().Parse(text).MaskedCardNumber;
        }

        [Fact]
        public void TypedCardNumberIsShownInGroupsOfFour()
        {
            Assert.Equal("4242 4242 4242 4242", Mask("4242424242424242"));
        }

        [Theory]
        [InlineData("4242 4242-4242/4242", "4242 4242 4242 4242")]
        [InlineData(" 4a2b4c2 ", "4242")]
        [InlineData("abc -", "")]
        public void SpacesAndOtherCharactersAreDropped(string text, string expected)
        {
            Assert.Equal(expected, Mask(text));
        }

        [Theory]
        [InlineData("1234", "1234")]
        [InlineData("12345", "1234 5")]
        [InlineData("1234 5678 ", "1234 5678")]
        public void DigitsAreGroupedByFourWithNoTrailingSpace(string text, string expected)
        {
            Assert.Equal(expected, Mask(text));
        }

        [Theory]
        [InlineData("1234567890123456789", "1234 5678 9012 3456 789")]
        [InlineData("12345678901234567890123", "1234 5678 9012 3456 789")]
        [InlineData("1234 5678 9012 3456 789x0", "1234 5678 9012 3456 789")]
        public void NumberIsCutAtNineteenDigits(string text, string expected)
        {
            Assert.Equal(expected, Mask(text));
        }

        [Fact]
        public void EmptyInputGivesEmptyNumber()
        {
            Assert.Equal("", Mask(""));
        }
    }
}
