// Stand-in for the host program's Analytics.Events.FVC.ShowInsertKeyWindowEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class ShowInsertKeyWindowEvent : IEvent
    {
    }
}
