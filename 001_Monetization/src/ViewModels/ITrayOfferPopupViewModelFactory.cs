/*
 * Factory whose single parameterless method returns a tray offer popup view model.
 */
namespace Monetization.ViewModels
{
    public interface ITrayOfferPopupViewModelFactory
    {
        ITrayOfferPopupViewModel CreateInstance();
    }
}
