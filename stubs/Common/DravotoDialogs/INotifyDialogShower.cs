// Stand-in for the host program's Common.DravotoDialogs.INotifyDialogShower: shows a ready-made notice dialog.
namespace Common.DravotoDialogs
{
    public interface INotifyDialogShower
    {
        void Show();
    }
}
