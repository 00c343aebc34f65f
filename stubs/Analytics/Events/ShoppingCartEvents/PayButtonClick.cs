// Stand-in for the host program's Analytics.Events.ShoppingCartEvents.PayButtonClick: an analytics event the wizards send.
namespace Analytics.Events.ShoppingCartEvents
{
    public class PayButtonClick : IEvent
    {
        public PayButtonClick(string pack, string paymentSystem, string offerType)
        {
            Pack = pack;
            PaymentSystem = paymentSystem;
            OfferType = offerType;
        }

        public string Pack { get; }
        public string PaymentSystem { get; }
        public string OfferType { get; }
    }
}
