/*
 * Messages for key entry and validation: instructions, thanks, and one text per failure kind
 * (illegal, already activated, already installed on this PC, expired), plus fallback instructions.
 */
namespace Monetization.Services.TextProviders
{
    public interface IKeyValidationTextProvider
    {
        string KeyInstructionsText { get; }
        string ThankYouText { get; }
        string IllegalKeyText { get; }
        string HasAlreadyBeenActivatedText { get; }
        string HasAlreadyInstalledOnCurrentPcText { get; }
        string UnsuccessfulCaseHandlingInstructionsText { get; }
        string EnterKeyOrEmailText { get; }
        string KeyHasExpiredText { get; }
    }
}
