namespace Monetization.Model.FVC
{
    /// <summary>
    /// The set of packs that the super sale offers together.
    /// </summary>
    public class SuperSalePacksSetModel
    {
    }
}
