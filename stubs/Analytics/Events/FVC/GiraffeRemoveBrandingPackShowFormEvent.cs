// Stand-in for the host program's Analytics.Events.FVC.GiraffeRemoveBrandingPackShowFormEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeRemoveBrandingPackShowFormEvent : IEvent
    {
        public GiraffeRemoveBrandingPackShowFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
