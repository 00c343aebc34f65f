// Stand-in for the host program's Analytics.Events.FVC.GiraffeWebPackShowFormEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeWebPackShowFormEvent : IEvent
    {
        public GiraffeWebPackShowFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
