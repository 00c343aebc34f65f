// Stand-in for the host program's Analytics.Events.FAC.InfinitePackPayPalOneYearClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FAC
{
    public class InfinitePackPayPalOneYearClickEvent : IEvent
    {
    }
}
