/*
 * Shared base of the offer panels. It owns the payment and already-have-key commands, the button
 * texts and the busy and visible flags, and leaves only the choice of offer to the derived class.
 * Each payment command reads SelectedOffer at the moment of the click, so a selection changed
 * after construction is honoured.
 */
using System;
using System.Windows.Input;
using Monetization.Model;
using Monetization.Payments;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Payment commands raise their events with the offer the derived view model has selected.
    /// </summary>
    public abstract class OfferViewModelBase : ViewModelBase, IOfferViewModelBase
    {
        private bool _isBusy;
        private bool _isVisible;

        protected OfferViewModelBase(string payPalButtonText, string payWithCardButtonText)
        {
            PayPalButtonText = payPalButtonText;
            PayWithCardButtonText = payWithCardButtonText;
            // These three commands differ only in the event they raise; ViewModelBindings sends
            // both card events to the same handler.
            PayPalCommand = new RelayCommand(() => OnPayPalButtonClicked?.Invoke(SelectedOffer));
            PayWithCardCommand = new RelayCommand(() => OnPayWithCardButtonClicked?.Invoke(SelectedOffer));
            PayWithCardFromPriceLabelCommand = new RelayCommand(() => OnPayWithCardFromPriceLabelClicked?.Invoke(SelectedOffer));
            AlreadyHaveKeyCommand = new RelayCommand(() => OnAlreadyHaveKeyButtonClicked?.Invoke());
        }

        public event Action<IOffer> OnPayPalButtonClicked;
        public event Action<IOffer> OnPayWithCardButtonClicked;
        public event Action<IOffer> OnPayWithCardFromPriceLabelClicked;
        public event Action OnAlreadyHaveKeyButtonClicked;

        public ICommand PayPalCommand { get; }
        public ICommand PayWithCardCommand { get; }
        public ICommand PayWithCardFromPriceLabelCommand { get; }
        public ICommand AlreadyHaveKeyCommand { get; }

        public string PayPalButtonText { get; }
        public string PayWithCardButtonText { get; }

        /// <summary>
        /// Fixed for every derived panel: PayPal plus card.
        /// </summary>
        public PaymentButtonCountsVariants PaymentButtonCountsVariant => PaymentButtonCountsVariants.PayPalAndCard;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { Set(ref _isBusy, value); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { Set(ref _isVisible, value); }
        }

        /// <summary>
        /// Evaluated on each click; it may return null, which the events pass on unchanged.
        /// </summary>
        protected abstract IOffer SelectedOffer { get; }
    }
}
