// Stand-in for the host program's Analytics.Events.FVC.GoldPackShowWizardFromMenuEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardFromMenuEvent : IEvent
    {
        public GoldPackShowWizardFromMenuEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
