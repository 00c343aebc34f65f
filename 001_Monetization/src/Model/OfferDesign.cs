namespace Monetization.Model
{
    /// <summary>
    /// The look of an offer form, as a design provider picks it.
    /// </summary>
    public enum OfferDesign
    {
        Default,
        MegaPackEverywhere
    }
}
