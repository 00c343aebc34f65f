// Stand-in for the host program's Analytics.Events.FVC.GoldPackShowWizardFromConversionEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardFromConversionEvent : IEvent
    {
        public GoldPackShowWizardFromConversionEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
