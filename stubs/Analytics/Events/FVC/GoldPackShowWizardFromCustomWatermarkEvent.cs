// Stand-in for the host program's Analytics.Events.FVC.GoldPackShowWizardFromCustomWatermarkEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardFromCustomWatermarkEvent : IEvent
    {
        public GoldPackShowWizardFromCustomWatermarkEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
