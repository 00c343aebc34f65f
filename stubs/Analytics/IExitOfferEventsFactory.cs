// Stand-in for the host program's Analytics.IExitOfferEventsFactory: makes the exit offer's analytics events.
using System;

namespace Analytics
{
    public interface IExitOfferEventsFactory
    {
        IEvent CreateShowOfferEvent();
        IEvent CreatePaymentButtonClickEvent(string paymentSystem, Guid paymentSessionId);
    }
}
