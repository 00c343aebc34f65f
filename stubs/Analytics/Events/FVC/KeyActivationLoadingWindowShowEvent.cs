// Stand-in for the host program's Analytics.Events.FVC.KeyActivationLoadingWindowShowEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class KeyActivationLoadingWindowShowEvent : IEvent
    {
    }
}
