/*
 * Exposes the container view model that holds the pack sale's screens, for inspection.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IPackSaleUiServiceSpy
    {
        IPackStateViewModel ContainerViewModel { get; }
    }
}
