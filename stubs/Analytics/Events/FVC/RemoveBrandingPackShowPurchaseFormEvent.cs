// Stand-in for the host program's Analytics.Events.FVC.RemoveBrandingPackShowPurchaseFormEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class RemoveBrandingPackShowPurchaseFormEvent : IEvent
    {
        public RemoveBrandingPackShowPurchaseFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
