using System;
using System.Windows.Input;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The barrier shown before the offer when the audio is longer than the free version allows.
    /// </summary>
    public class AudioDurationConstraintPopupViewModel : IBarrierViewModel
    {
        public AudioDurationConstraintPopupViewModel(IAudioDurationConstraintTextProvider textProvider)
        {
            TextProvider = textProvider;
            AcceptCommand = new RelayCommand(() => AcceptOfferPressed?.Invoke());
            CloseCommand = new RelayCommand(() => ClosePressed?.Invoke());
        }

        public event Action AcceptOfferPressed;
        public event Action ClosePressed;

        public IAudioDurationConstraintTextProvider TextProvider { get; }
        public ICommand AcceptCommand { get; }
        public ICommand CloseCommand { get; }
    }
}
