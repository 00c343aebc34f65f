/*
 * Sends analytics for the discount offer: one event when it is shown, and one for the offer and
 * payment system picked. The optional source defaults to null.
 */
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public interface IDiscountOfferAnalyticsSender
    {
        void SendShowDiscountOfferEvent(string packName, string source = null);

        void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem, string source = null);
    }
}
