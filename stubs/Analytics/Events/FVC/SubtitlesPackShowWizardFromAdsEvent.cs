// Stand-in for the host program's Analytics.Events.FVC.SubtitlesPackShowWizardFromAdsEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class SubtitlesPackShowWizardFromAdsEvent : IEvent
    {
        public SubtitlesPackShowWizardFromAdsEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
