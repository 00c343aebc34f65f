// Stand-in for the host program's Analytics.Events.FVC.GiraffeMp3PackPayPalClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class GiraffeMp3PackPayPalClickEvent : IEvent
    {
    }
}
