// Stand-in for the host program's Analytics.Events.FVC.GoldPackPayPalOneYearClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class GoldPackPayPalOneYearClickEvent : IEvent
    {
        public GoldPackPayPalOneYearClickEvent(bool isPurchaseFromCustomWatermark)
        {
            IsPurchaseFromCustomWatermark = isPurchaseFromCustomWatermark;
        }

        public bool IsPurchaseFromCustomWatermark { get; }
    }
}
