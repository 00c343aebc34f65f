// Stand-in for the host program's Analytics.Events.FAC.InfinitePackPayPalUnlimitedClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FAC
{
    public class InfinitePackPayPalUnlimitedClickEvent : IEvent
    {
    }
}
