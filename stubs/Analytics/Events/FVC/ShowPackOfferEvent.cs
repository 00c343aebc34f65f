// Stand-in for the host program's Analytics.Events.FVC.ShowPackOfferEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class ShowPackOfferEvent : IEvent
    {
        public ShowPackOfferEvent(string packName, bool isForcedShow = false, string purchaseFormSource = null)
        {
            PackName = packName;
            IsForcedShow = isForcedShow;
            PurchaseFormSource = purchaseFormSource;
        }

        public string PackName { get; }
        public bool IsForcedShow { get; }
        public string PurchaseFormSource { get; }
    }
}
