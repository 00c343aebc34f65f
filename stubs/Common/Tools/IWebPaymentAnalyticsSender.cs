// Stand-in for the host program's Common.Tools.IWebPaymentAnalyticsSender: reports a web payment session.
using System;

namespace Common.Tools
{
    public interface IWebPaymentAnalyticsSender
    {
        void Send(Guid paymentSessionId);
    }
}
