// Stand-in for the host program's Analytics.Events.FVC.GetFreeKeyButtonPressedEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class GetFreeKeyButtonPressedEvent : IEvent
    {
        public GetFreeKeyButtonPressedEvent(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
