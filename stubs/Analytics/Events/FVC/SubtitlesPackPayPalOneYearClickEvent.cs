// Stand-in for the host program's Analytics.Events.FVC.SubtitlesPackPayPalOneYearClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class SubtitlesPackPayPalOneYearClickEvent : IEvent
    {
    }
}
