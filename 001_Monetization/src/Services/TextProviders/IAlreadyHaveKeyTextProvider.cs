/*
 * Key validation texts plus a title and a settable pack name.
 */
namespace Monetization.Services.TextProviders
{
    public interface IAlreadyHaveKeyTextProvider : IKeyValidationTextProvider
    {
        string PackName { get; set; }
        string Title { get; }
    }
}
