/*
 * Holds the super sale window's title and its two panels, offer and key entry, and shows one at a
 * time through SwitchTo. It does not derive from ViewModelBase, so it raises no PropertyChanged of
 * its own when a panel or the title is read or set.
 */
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    public class SuperSalePackStateViewModel : ISuperSalePackStateViewModel
    {
        public SuperSalePackStateViewModel(string title)
        {
            Title = title;
            CloseCommand = new RelayCommand(() => OnCloseClicked?.Invoke());
        }

        public event Action OnCloseClicked;

        public string Title { get; }

        public ISingleOfferViewModel OfferViewModel { get; set; }

        public IEnterKeyViewModel EnterKeyViewModel { get; set; }

        public ICommand CloseCommand { get; }

        /// <summary>
        /// Hides every child that is set, then shows the given one.
        /// </summary>
        public void SwitchTo(IViewModelWithVisibility viewModel)
        {
            // A null argument throws after the loop has hidden the panels.
            foreach (var child in new IViewModelWithVisibility[] { OfferViewModel, EnterKeyViewModel })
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
