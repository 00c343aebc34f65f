/*
 * Texts for the audio duration constraint notice: a header, three body parts with the second
 * marked bold, and a button label. Every text is settable.
 */
namespace Monetization.Services.TextProviders
{
    public interface IAudioDurationConstraintTextProvider
    {
        string AudioDurationConstraintHeader { get; set; }
        string AudioDurationConstraintBodyText_1 { get; set; }
        string AudioDurationConstraintBodyText_2_bold { get; set; }
        string AudioDurationConstraintBodyText_3 { get; set; }
        string AudioDurationConstraintBodyButton { get; set; }
    }
}
