// Stand-in for the host program's Analytics.Events.FVC.GiraffeSubtitlesPackShowFormEvent: an analytics event the wizards send.
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeSubtitlesPackShowFormEvent : IEvent
    {
        public GiraffeSubtitlesPackShowFormEvent(Guid wizardSessionId)
        {
            WizardSessionId = wizardSessionId;
        }

        public Guid WizardSessionId { get; }
    }
}
