// Stand-in for the host program's Analytics.Events.FVC.SubtitlesPackShowWizardFromEditorEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardFromEditorEvent : IEvent
    {
        public SubtitlesPackShowWizardFromEditorEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
