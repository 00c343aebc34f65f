// Stand-in for the host program's Analytics.Events.FVC.MegaPackPaddleOneYearClickEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class MegaPackPaddleOneYearClickEvent : IEvent
    {
        public MegaPackPaddleOneYearClickEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
