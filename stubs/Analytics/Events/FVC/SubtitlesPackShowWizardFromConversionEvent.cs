// Stand-in for the host program's Analytics.Events.FVC.SubtitlesPackShowWizardFromConversionEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardFromConversionEvent : IEvent
    {
        public SubtitlesPackShowWizardFromConversionEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
