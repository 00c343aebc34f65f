/*
 * Read-only access to an IAlreadyHaveKeyViewModel, for inspection from outside.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IAlreadyHaveKeyUiServiceSpy
    {
        IAlreadyHaveKeyViewModel AlreadyHaveKeyViewModel { get; }
    }
}
