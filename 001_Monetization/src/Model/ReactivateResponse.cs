namespace Monetization.Model
{
    /// <summary>
    /// What the key reactivation service answers for a key and a machine.
    /// </summary>
    public class ReactivateResponse
    {
    }
}
