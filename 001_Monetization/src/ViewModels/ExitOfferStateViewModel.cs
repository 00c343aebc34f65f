/*
 * Holds the exit offer window's title, its close button flag and three panels (offer, key entry,
 * waiting for key), of which SwitchTo leaves one visible. The panels are assigned after
 * construction by whoever builds the window, and the close command only raises OnCloseClicked.
 */
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    public class ExitOfferStateViewModel : ViewModelBase, IExitOfferStateViewModel
    {
        private bool _isCloseButtonVisible = true;

        public ExitOfferStateViewModel(string title)
        {
            Title = title;
            CloseCommand = new RelayCommand(() => OnCloseClicked?.Invoke());
        }

        public event Action OnCloseClicked;

        public string Title { get; }

        public ISingleOfferViewModel OfferViewModel { get; set; }

        public IEnterKeyViewModel EnterKeyViewModel { get; set; }

        public IWaitingKeyViewModel WaitingKeyViewModel { get; set; }

        public ICommand CloseCommand { get; }

        public bool IsCloseButtonVisible
        {
            get { return _isCloseButtonVisible; }
            set { Set(ref _isCloseButtonVisible, value); }
        }

        /// <summary>
        /// Hides every child that is set, then shows the given one.
        /// </summary>
        public void SwitchTo(IViewModelWithVisibility viewModel)
        {
            // The argument must not be null, or setting its visibility throws; it need not be one
            // of the three panels.
            foreach (var child in new IViewModelWithVisibility[] { OfferViewModel, EnterKeyViewModel, WaitingKeyViewModel })
            {
                if (child != null)
                {
                    child.IsVisible = false;
                }
            }

            viewModel.IsVisible = true;
        }
    }
}
