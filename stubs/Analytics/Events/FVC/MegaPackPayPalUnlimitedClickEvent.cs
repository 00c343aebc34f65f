// Stand-in for the host program's Analytics.Events.FVC.MegaPackPayPalUnlimitedClickEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class MegaPackPayPalUnlimitedClickEvent : IEvent
    {
        public MegaPackPayPalUnlimitedClickEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
