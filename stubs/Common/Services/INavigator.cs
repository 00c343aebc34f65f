// Stand-in for the host program's Common.Services.INavigator: opens and closes the window of a view model.
namespace Common.Services
{
    public interface INavigator
    {
        void Show(object viewModel);
        void Close(object viewModel);
    }
}
