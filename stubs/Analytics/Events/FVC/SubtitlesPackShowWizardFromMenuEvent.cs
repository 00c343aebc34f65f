// Stand-in for the host program's Analytics.Events.FVC.SubtitlesPackShowWizardFromMenuEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardFromMenuEvent : IEvent
    {
        public SubtitlesPackShowWizardFromMenuEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
