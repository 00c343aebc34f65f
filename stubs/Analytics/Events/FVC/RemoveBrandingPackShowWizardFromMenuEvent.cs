// Stand-in for the host program's Analytics.Events.FVC.RemoveBrandingPackShowWizardFromMenuEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class RemoveBrandingPackShowWizardFromMenuEvent : IEvent
    {
        public RemoveBrandingPackShowWizardFromMenuEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
