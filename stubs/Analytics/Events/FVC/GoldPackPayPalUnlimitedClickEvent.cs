// Stand-in for the host program's Analytics.Events.FVC.GoldPackPayPalUnlimitedClickEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class GoldPackPayPalUnlimitedClickEvent : IEvent
    {
        public GoldPackPayPalUnlimitedClickEvent(bool isPurchaseFromCustomWatermark)
        {
            IsPurchaseFromCustomWatermark = isPurchaseFromCustomWatermark;
        }

        public bool IsPurchaseFromCustomWatermark { get; }
    }
}
