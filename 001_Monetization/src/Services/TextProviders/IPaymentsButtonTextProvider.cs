/*
 * Labels for the PayPal and pay-with-card buttons; IPackFormsTextProvider extends this interface.
 */
namespace Monetization.Services.TextProviders
{
    public interface IPaymentsButtonTextProvider
    {
        string PayPalButtonText { get; }
        string PayWithCardButtonText { get; }
    }
}
