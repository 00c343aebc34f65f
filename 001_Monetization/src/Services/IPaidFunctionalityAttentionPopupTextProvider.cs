/*
 * Texts for the same popup: header, subheader, and the labels of the with-logo and without-logo
 * buttons.
 */
namespace Monetization.Services
{
    public interface IPaidFunctionalityAttentionPopupTextProvider
    {
        string Header { get; }
        string Subheader { get; }
        string ActionWithLogoButtonText { get; }
        string ActionWithoutLogoButtonText { get; }
    }
}
