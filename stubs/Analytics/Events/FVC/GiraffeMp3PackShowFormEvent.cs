// Stand-in for the host program's Analytics.Events.FVC.GiraffeMp3PackShowFormEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeMp3PackShowFormEvent : IEvent
    {
        public GiraffeMp3PackShowFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
