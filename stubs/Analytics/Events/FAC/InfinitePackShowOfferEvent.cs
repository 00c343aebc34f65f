// Stand-in for the host program's Analytics.Events.FAC.InfinitePackShowOfferEvent: an analytics event the wizards send.
namespace Analytics.Events.FAC
{
    public class InfinitePackShowOfferEvent : IEvent
    {
        public InfinitePackShowOfferEvent(string packType)
        {
            PackType = packType;
        }

        public string PackType { get; }
    }
}
