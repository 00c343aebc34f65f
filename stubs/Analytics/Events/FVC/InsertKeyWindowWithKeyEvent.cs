// Stand-in for the host program's Analytics.Events.FVC.InsertKeyWindowWithKeyEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class InsertKeyWindowWithKeyEvent : IEvent
    {
    }
}
