// Stand-in for the host program's Analytics.Events.FVC.GoldPackShowWizardEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardEvent : IEvent
    {
        public GoldPackShowWizardEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
