// Stand-in for the host program's Analytics.Events.FVC.KeyActivationProcessStartedEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class KeyActivationProcessStartedEvent : IEvent
    {
    }
}
