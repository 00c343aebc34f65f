/*
 * Holds default texts for the audio length limit popup, each replaceable through its setter; the
 * body is three pieces joined in order, with the spaces carried by the first and the third.
 */
namespace Monetization.Services.TextProviders
{
    public class AudioDurationConstraintTextProvider : IAudioDurationConstraintTextProvider
    {
        public string AudioDurationConstraintHeader { get; set; } = "Audio length limit";
        public string AudioDurationConstraintBodyText_1 { get; set; } = "The free version converts only ";
        public string AudioDurationConstraintBodyText_2_bold { get; set; } = "the first part";
        public string AudioDurationConstraintBodyText_3 { get; set; } = " of each audio file. Get the Infinite Pack to convert files of any length.";
        public string AudioDurationConstraintBodyButton { get; set; } = "Get Infinite Pack";
    }
}
