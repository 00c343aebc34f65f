/*
 * Backs the dialog where a user types a key they already have. Each change of Key is raised as
 * PropertyChanged and also through OnKeyPropertyChanged; code outside sets KeyValidationResult,
 * and that setter updates the checkmark, the cross and the message text together. The close and
 * reactivate commands only raise plain events.
 */
using System;
using System.Windows.Input;
using Common.Tools;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Both the enter and accept commands accept the key only when the last validation result
    /// accepts it.
    /// </summary>
    public class AlreadyHaveKeyViewModel : ViewModelBase, IAlreadyHaveKeyViewModel
    {
        private readonly IAlreadyHaveKeyTextProvider _textProvider;
        private string _key;
        private string _text;
        private bool _isEnterKeyFieldDisabled;
        private KeyValidationResult _keyValidationResult;

        public AlreadyHaveKeyViewModel(IAlreadyHaveKeyTextProvider textProvider)
        {
            _textProvider = textProvider;
            _text = textProvider.KeyInstructionsText;
            EnterKeyCommand = new RelayCommand(Accept);
            AcceptCommand = new RelayCommand(Accept);
            CloseCommand = new RelayCommand(() => OnCancel?.Invoke());
            ReactivateKeyCommand = new RelayCommand(() => OnReactivateLinkClicked?.Invoke(Key));
        }

        public event Action<string> OnAcceptButtonClicked;
        public event Action<string> OnKeyPropertyChanged;
        public event Action<string> OnReactivateLinkClicked;
        public event Action OnCancel;

        public string Key
        {
            get { return _key; }
            set
            {
                Set(ref _key, value);
                // Raised on every set, even when the value is unchanged and Set has raised
                // nothing.
                OnKeyPropertyChanged?.Invoke(value);
            }
        }

        public string Text
        {
            get { return _text; }
            set { Set(ref _text, value); }
        }

        public bool IsEnterKeyFieldDisabled
        {
            get { return _isEnterKeyFieldDisabled; }
            set { Set(ref _isEnterKeyFieldDisabled, value); }
        }

        public KeyValidationResult KeyValidationResult
        {
            get { return _keyValidationResult; }
            set
            {
                // Assigned directly and announced unconditionally, so assigning the same result
                // again still refreshes both marks and the text.
                _keyValidationResult = value;
                OnPropertyChanged(nameof(KeyValidationResult));
                OnPropertyChanged(nameof(IsCheckmarkVisible));
                OnPropertyChanged(nameof(IsCrossVisible));
                // Example: null restores the instructions; a result with CanAcceptKey true shows
                // the thank-you text, false the illegal-key text.
                Text = value == null ? _textProvider.KeyInstructionsText
                    : value.CanAcceptKey ? _textProvider.ThankYouText : _textProvider.IllegalKeyText;
            }
        }

        public bool IsCheckmarkVisible => _keyValidationResult != null && _keyValidationResult.CanAcceptKey;
        public bool IsCrossVisible => _keyValidationResult != null && !_keyValidationResult.CanAcceptKey;

        public ICommand EnterKeyCommand { get; }
        public ICommand AcceptCommand { get; }
        public ICommand CloseCommand { get; }
        public ICommand ReactivateKeyCommand { get; }

        private void Accept()
        {
            // With no result or a refused key nothing is raised, so enter and accept are silently
            // ignored.
            if (IsCheckmarkVisible)
            {
                OnAcceptButtonClicked?.Invoke(Key);
            }
        }
    }
}
