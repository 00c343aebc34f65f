// Stand-in for the host program's Analytics.Events.FVC.KeyActivationSuccessWindowClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class KeyActivationSuccessWindowClickEvent : IEvent
    {
    }
}
