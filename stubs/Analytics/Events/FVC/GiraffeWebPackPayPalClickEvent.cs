// Stand-in for the host program's Analytics.Events.FVC.GiraffeWebPackPayPalClickEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeWebPackPayPalClickEvent : IEvent
    {
        public GiraffeWebPackPayPalClickEvent(Guid wizardSessionId, string offerType)
        {
            WizardSessionId = wizardSessionId;
            OfferType = offerType;
        }

        public Guid WizardSessionId { get; }
        public string OfferType { get; }
    }
}
