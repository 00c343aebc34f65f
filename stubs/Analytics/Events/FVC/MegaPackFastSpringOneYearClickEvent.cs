// Stand-in for the host program's Analytics.Events.FVC.MegaPackFastSpringOneYearClickEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class MegaPackFastSpringOneYearClickEvent : IEvent
    {
        public MegaPackFastSpringOneYearClickEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
