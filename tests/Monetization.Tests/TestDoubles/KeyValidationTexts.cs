using Monetization.Services.TextProviders;

namespace Monetization.Tests.TestDoubles
{
    /// <summary>
    /// The host's key texts: each text is its own name.
    /// </summary>
    internal class KeyValidationTexts : IKeyValidationTextProvider
    {
        public string KeyInstructionsText => nameof(KeyInstructionsText);
        public string ThankYouText => nameof(ThankYouText);
        public string IllegalKeyText => nameof(IllegalKeyText);
        public string HasAlreadyBeenActivatedText => nameof(HasAlreadyBeenActivatedText);
        public string HasAlreadyInstalledOnCurrentPcText => nameof(HasAlreadyInstalledOnCurrentPcText);
        public string UnsuccessfulCaseHandlingInstructionsText => nameof(UnsuccessfulCaseHandlingInstructionsText);
        public string EnterKeyOrEmailText => nameof(EnterKeyOrEmailText);
        public string KeyHasExpiredText => nameof(KeyHasExpiredText);
    }
}
