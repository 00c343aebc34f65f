// Stand-in for the host program's Analytics.Events.FVC.GiraffeRemoveBrandingPayPalClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class GiraffeRemoveBrandingPayPalClickEvent : IEvent
    {
    }
}
