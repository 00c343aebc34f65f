// Stand-in for the host program's Common.ViewModels.IViewModelBase: a view model the host's views bind to.
using System.ComponentModel;

namespace Common.ViewModels
{
    public interface IViewModelBase : INotifyPropertyChanged
    {
    }
}
