// Stand-in for the host program's Analytics.Events.FVC.MegaPackPayPalOneYearClickEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class MegaPackPayPalOneYearClickEvent : IEvent
    {
        public MegaPackPayPalOneYearClickEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
