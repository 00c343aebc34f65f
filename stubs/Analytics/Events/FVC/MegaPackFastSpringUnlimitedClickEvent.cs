// Stand-in for the host program's Analytics.Events.FVC.MegaPackFastSpringUnlimitedClickEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class MegaPackFastSpringUnlimitedClickEvent : IEvent
    {
        public MegaPackFastSpringUnlimitedClickEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
