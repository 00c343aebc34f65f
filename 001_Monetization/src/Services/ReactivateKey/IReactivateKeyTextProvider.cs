/*
 * Texts for key reactivation: the button label, plus a title and body for the success outcome and
 * for the failure outcome.
 */
namespace Monetization.Services.ReactivateKey
{
    public interface IReactivateKeyTextProvider
    {
        string ReactivationButtonText { get; }
        string ReactivationSuccessTitleText { get; }
        string ReactivationSuccessText { get; }
        string ReactivationFailedTitleText { get; }
        string ReactivationFailedText { get; }
    }
}
