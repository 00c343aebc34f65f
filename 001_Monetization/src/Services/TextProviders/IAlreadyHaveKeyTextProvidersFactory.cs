/*
 * Creates the already-have-key text provider for the requested type.
 */
namespace Monetization.Services.TextProviders
{
    public interface IAlreadyHaveKeyTextProvidersFactory
    {
        IAlreadyHaveKeyTextProvider Create(AlreadyHaveKeyTextProviderType type);
    }
}
