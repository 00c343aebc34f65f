// Stand-in for the host program's Analytics.Events.FAC.InfinitePackShowBarrierEvent: an analytics event the wizards send.
namespace Analytics.Events.FAC
{
    public class InfinitePackShowBarrierEvent : IEvent
    {
    }
}
