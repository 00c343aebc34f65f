// Stand-in for the host program's Analytics.Events.FVC.StripeShoppingCartShowEvent: an analytics event the wizards send.
namespace Analytics.Events.FVC
{
    public class StripeShoppingCartShowEvent : IEvent
    {
        public StripeShoppingCartShowEvent(string product)
        {
            Product = product;
        }

        public string Product { get; }
    }
}
