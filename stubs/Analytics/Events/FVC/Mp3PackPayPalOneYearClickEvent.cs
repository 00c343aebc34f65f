// Stand-in for the host program's Analytics.Events.FVC.Mp3PackPayPalOneYearClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class Mp3PackPayPalOneYearClickEvent : IEvent
    {
    }
}
