// Stand-in for the host program's Analytics.IAnalytics: the sink that the host hands in.
namespace Analytics
{
    public interface IAnalytics
    {
        void HandleEvent(IEvent analyticsEvent);
    }
}
