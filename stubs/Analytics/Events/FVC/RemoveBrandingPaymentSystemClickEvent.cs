// Stand-in for the host program's Analytics.Events.FVC.RemoveBrandingPaymentSystemClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class RemoveBrandingPaymentSystemClickEvent : IEvent
    {
        public RemoveBrandingPaymentSystemClickEvent(string paymentSystem, string offerType, string purchaseFormSource)
        {
            PaymentSystem = paymentSystem;
            OfferType = offerType;
            PurchaseFormSource = purchaseFormSource;
        }

        public string PaymentSystem { get; }
        public string OfferType { get; }
        public string PurchaseFormSource { get; }
    }
}
