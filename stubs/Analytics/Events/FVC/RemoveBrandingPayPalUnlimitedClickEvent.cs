// Stand-in for the host program's Analytics.Events.FVC.RemoveBrandingPayPalUnlimitedClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class RemoveBrandingPayPalUnlimitedClickEvent : IEvent
    {
        public RemoveBrandingPayPalUnlimitedClickEvent(decimal totalPrice)
        {
            TotalPrice = totalPrice;
        }

        public decimal TotalPrice { get; }
    }
}
