// Stand-in for the host program's Analytics.Events.FVC.SubtitlesPackShowWizardFromMainWindowEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardFromMainWindowEvent : IEvent
    {
        public SubtitlesPackShowWizardFromMainWindowEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
