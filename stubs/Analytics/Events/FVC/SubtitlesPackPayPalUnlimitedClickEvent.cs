// Stand-in for the host program's Analytics.Events.FVC.SubtitlesPackPayPalUnlimitedClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class SubtitlesPackPayPalUnlimitedClickEvent : IEvent
    {
    }
}
