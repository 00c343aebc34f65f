// Stand-in for the host program's Analytics.Events.FVC.RemoveBrandingPayPalOneYearClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class RemoveBrandingPayPalOneYearClickEvent : IEvent
    {
        public RemoveBrandingPayPalOneYearClickEvent(decimal totalPrice)
        {
            TotalPrice = totalPrice;
        }

        public decimal TotalPrice { get; }
    }
}
