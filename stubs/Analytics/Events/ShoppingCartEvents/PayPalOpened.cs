// Stand-in for the host program's Analytics.Events.ShoppingCartEvents.PayPalOpened: an analytics event the wizards send.
namespace Analytics.Events.ShoppingCartEvents
{
    public class PayPalOpened : IEvent
    {
        public PayPalOpened(string pack, string offerType)
        {
            Pack = pack;
            OfferType = offerType;
        }

        public string Pack { get; }
        public string OfferType { get; }
    }
}
