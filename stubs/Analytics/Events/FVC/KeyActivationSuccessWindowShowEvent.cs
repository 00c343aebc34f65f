// Stand-in for the host program's Analytics.Events.FVC.KeyActivationSuccessWindowShowEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class KeyActivationSuccessWindowShowEvent : IEvent
    {
    }
}
