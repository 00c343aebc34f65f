// Stand-in for the host program's Analytics.Events.FVC.GiraffeSubtitlesPackPayPalClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class GiraffeSubtitlesPackPayPalClickEvent : IEvent
    {
    }
}
