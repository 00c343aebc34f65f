// Stand-in for the host program's Analytics.Events.FVC.SuperSale.SuperSalePackShowOfferEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC.SuperSale
{
    public class SuperSalePackShowOfferEvent : IEvent
    {
        public SuperSalePackShowOfferEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
