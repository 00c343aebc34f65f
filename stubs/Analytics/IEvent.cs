// Stand-in for the host program's Analytics.IEvent: an event that the analytics sink records.
namespace Analytics
{
    public interface IEvent
    {
    }
}
