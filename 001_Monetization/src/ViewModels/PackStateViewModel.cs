/*
 * Holds a pack sale window's title, design, animal flag, close and enabled state, plus up to four
 * panels that SwitchTo shows one at a time. The title, design and animal flag are fixed at
 * construction, while the close button and enabled flags default to true and raise change
 * notifications. The panels are assigned after construction and may stay null.
 */
using System;
using System.Windows.Input;
using Monetization.Model;

namespace Monetization.ViewModels
{
    public class PackStateViewModel : ViewModelBase, IPackStateViewModel
    {
        private bool _isCloseButtonVisible = true;
        private bool _isEnabled = true;

        public PackStateViewModel(string title, OfferDesign offerDesign, bool isAnimalVisible)
        {
            Title = title;
            OfferDesign = offerDesign;
            IsAnimalVisible = isAnimalVisible;
            CloseCommand = new RelayCommand(() => CloseClicked?.Invoke());
        }

        public event Action CloseClicked;

        public string Title { get; }

        public OfferDesign OfferDesign { get; }

        public IOfferViewModel OfferViewModel { get; set; }

        public IDiscountOfferViewModel DiscountOfferViewModel { get; set; }

        public IEnterKeyViewModel EnterKeyViewModel { get; set; }

        public IWaitingKeyViewModel WaitingKeyViewModel { get; set; }

        public ICommand CloseCommand { get; }

        public bool IsAnimalVisible { get; }

        public bool IsCloseButtonVisible
        {
            get { return _isCloseButtonVisible; }
            set { Set(ref _isCloseButtonVisible, value); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { Set(ref _isEnabled, value); }
        }

        /// <summary>
        /// Hides every child that is set, then shows the given one.
        /// </summary>
        public void SwitchTo(IViewModelWithVisibility viewModel)
        {
            // Only panels that are set get hidden; the argument must not be null, and it may be a
            // panel outside these four.
            foreach (var child in new IViewModelWithVisibility[] { OfferViewModel, DiscountOfferViewModel, EnterKeyViewModel, WaitingKeyViewModel })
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
