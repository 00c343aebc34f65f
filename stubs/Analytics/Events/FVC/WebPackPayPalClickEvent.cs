// Stand-in for the host program's Analytics.Events.FVC.WebPackPayPalClickEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class WebPackPayPalClickEvent : IEvent
    {
        public WebPackPayPalClickEvent(Guid wizardSessionId, string offerType)
        {
            WizardSessionId = wizardSessionId;
            OfferType = offerType;
        }

        public Guid WizardSessionId { get; }
        public string OfferType { get; }
    }
}
