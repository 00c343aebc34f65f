// Stand-in for the host program's Analytics.Events.FVC.InsertKeyWindowWithKeyClosedEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class InsertKeyWindowWithKeyClosedEvent : IEvent
    {
    }
}
