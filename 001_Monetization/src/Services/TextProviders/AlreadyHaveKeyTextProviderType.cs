/*
 * Selects which already-have-key text set IAlreadyHaveKeyTextProvidersFactory creates.
 */
namespace Monetization.Services.TextProviders
{
    public enum AlreadyHaveKeyTextProviderType
    {
        CommonActivationWindow,
        SuperSale,
        SuperSpeed
    }
}
