// Stand-in for the host program's Analytics.Events.FVC.SuperSalePaymentButtonClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class SuperSalePaymentButtonClickEvent : IEvent
    {
        public SuperSalePaymentButtonClickEvent(string paymentSystem)
        {
            PaymentSystem = paymentSystem;
        }

        public string PaymentSystem { get; }
    }
}
