// Stand-in for the host program's Analytics.Events.FVC.GiraffeGoldPackShowFormEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeGoldPackShowFormEvent : IEvent
    {
        public GiraffeGoldPackShowFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
