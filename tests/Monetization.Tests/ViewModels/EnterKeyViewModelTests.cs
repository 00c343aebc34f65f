/*
 * Checks how the key entry view model reacts to an accepting or a refusing validation result:
 * checkmark versus cross, the text shown, and whether the key is passed on.
 */
using Common.Tools;
using Monetization.Tests.TestDoubles;
using Monetization.ViewModels;
using Xunit;

namespace Monetization.Tests.ViewModels
{
    public class EnterKeyViewModelTests
    {
        [Theory]
        [InlineData(true, "ThankYouText", "KEY")]
        [InlineData(false, "IllegalKeyText", null)]
        public void CheckmarkCrossTextAndAcceptFollowTheValidationResult(bool canAcceptKey, string text, string acceptedKey)
        {
            // KeyValidationTexts names each text after its property, so the expected Text values
            // are those property names.
            var viewModel = new EnterKeyViewModel(new KeyValidationTexts()) { Key = "KEY" };
            string accepted = null;
            viewModel.OnAcceptButtonClicked += key => accepted = key;

            // The result is set before the command runs. With false the accept event is not
            // expected, so accepted stays null.
            viewModel.KeyValidationResult = new KeyValidationResult(canAcceptKey);
            viewModel.EnterKeyCommand.Execute(null);

            Assert.Equal(canAcceptKey, viewModel.IsCheckmarkVisible);
            Assert.Equal(!canAcceptKey, viewModel.IsCrossVisible);
            Assert.Equal(text, viewModel.Text);
            Assert.Equal(acceptedKey, accepted);
        }
    }
}
