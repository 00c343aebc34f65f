// Stand-in for the host program's Analytics.Events.FVC.MegaPackPaddleUnlimitedClickEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class MegaPackPaddleUnlimitedClickEvent : IEvent
    {
        public MegaPackPaddleUnlimitedClickEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
