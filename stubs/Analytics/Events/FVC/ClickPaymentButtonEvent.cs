// Stand-in for the host program's Analytics.Events.FVC.ClickPaymentButtonEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class ClickPaymentButtonEvent : IEvent
    {
        public ClickPaymentButtonEvent(string packName, string paymentSystem, string offerType, Guid? paymentSessionId = null, string purchaseFormSource = null)
        {
            PackName = packName;
            PaymentSystem = paymentSystem;
            OfferType = offerType;
            PaymentSessionId = paymentSessionId;
            PurchaseFormSource = purchaseFormSource;
        }

        public string PackName { get; }
        public string PaymentSystem { get; }
        public string OfferType { get; }
        public Guid? PaymentSessionId { get; }
        public string PurchaseFormSource { get; }
    }
}
