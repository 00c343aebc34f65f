// Stand-in for the host program's Analytics.Events.FVC.RemoveBrandingPackShowWizardFromOutputProperties: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class RemoveBrandingPackShowWizardFromOutputProperties : IEvent
    {
        public RemoveBrandingPackShowWizardFromOutputProperties(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
