namespace Monetization.Model
{
    /// <summary>
    /// Which payment buttons an offer view shows.
    /// </summary>
    public enum PaymentButtonCountsVariants
    {
        PayPalAndCard
    }
}
