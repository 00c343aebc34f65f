// Stand-in for the host program's Analytics.Events.FVC.GoldPackShowWizardFromDvdEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardFromDvdEvent : IEvent
    {
        public GoldPackShowWizardFromDvdEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
