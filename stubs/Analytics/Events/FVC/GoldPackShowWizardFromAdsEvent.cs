// Stand-in for the host program's Analytics.Events.FVC.GoldPackShowWizardFromAdsEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowWizardFromAdsEvent : IEvent
    {
        public GoldPackShowWizardFromAdsEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
