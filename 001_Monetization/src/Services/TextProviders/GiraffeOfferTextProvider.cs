namespace Monetization.Services.TextProviders
{
    /// <summary>
    /// Texts of the discount offer: the pack name, the discount in percent and the discounted price
    /// with its currency sign.
    /// </summary>
    public class GiraffeOfferTextProvider : IDiscountOfferTextProvider
    {
        public GiraffeOfferTextProvider(string packName, int discount, decimal price, string currencySign)
        {
            PackName = packName;
            PackOffer = string.Format("-{0}%", discount);
            OfferText = string.Format("Get {0} with {1}% off for only {2}{3}", packName, discount, currencySign, price);
            TimerText = "The offer ends in";
        }

        public string PackName { get; }
        public string PackOffer { get; }
        public string OfferText { get; }
        public string TimerText { get; }
    }
}
