// Stand-in for the host program's Analytics.Events.FVC.WebPackShowOfferEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class WebPackShowOfferEvent : IEvent
    {
        public WebPackShowOfferEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
