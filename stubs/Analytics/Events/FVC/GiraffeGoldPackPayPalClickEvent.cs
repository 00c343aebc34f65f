// Stand-in for the host program's Analytics.Events.FVC.GiraffeGoldPackPayPalClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class GiraffeGoldPackPayPalClickEvent : IEvent
    {
    }
}
