// Stand-in for the host program's Analytics.Events.FVC.SubtitlesPackShowWizardEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardEvent : IEvent
    {
        public SubtitlesPackShowWizardEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
