/*
 * The same pair of events as the discount sender, for the regular offer: shown, and the offer plus
 * payment system chosen. Source defaults to null.
 */
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public interface IOfferAnalyticsSender
    {
        void SendShowOfferEvent(string packName, string source = null);

        void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null);
    }
}
