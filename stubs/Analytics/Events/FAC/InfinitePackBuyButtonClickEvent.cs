// Stand-in for the host program's Analytics.Events.FAC.InfinitePackBuyButtonClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FAC
{
    public class InfinitePackBuyButtonClickEvent : IEvent
    {
        public InfinitePackBuyButtonClickEvent(string pack, string offerType)
        {
            Pack = pack;
            OfferType = offerType;
        }

        public string Pack { get; }
        public string OfferType { get; }
    }
}
