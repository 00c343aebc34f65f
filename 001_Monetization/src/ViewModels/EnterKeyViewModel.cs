/*
 * Backs the key entry panel: the view writes Key, another component validates it and sets
 * KeyValidationResult, and the panel shows a checkmark or a cross with the matching message. The
 * link commands raise events without arguments, so listeners read Key themselves.
 */
using System;
using System.Windows.Input;
using Common.Tools;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Typing raises PropertyChanged for Key. The enter command reports the press and, when the
    /// last validation result accepts the key and pressing is allowed, accepts the key.
    /// </summary>
    public class EnterKeyViewModel : ViewModelBase, IEnterKeyViewModel
    {
        private readonly IKeyValidationTextProvider _textProvider;
        private string _key;
        private string _text;
        private bool _isEnterKeyFieldDisabled;
        private KeyValidationResult _keyValidationResult;
        /// <summary>
        /// True by default; while it is false the enter command still reports the press but never
        /// accepts the key.
        /// </summary>
        private bool _allowPressKey = true;
        private bool _isVisible;

        public EnterKeyViewModel(IKeyValidationTextProvider textProvider)
        {
            _textProvider = textProvider;
            _text = textProvider.KeyInstructionsText;
            EnterKeyCommand = new RelayCommand(EnterKey);
            ReactivateKeyCommand = new RelayCommand(() => OnReactivateKeyClicked?.Invoke(this, EventArgs.Empty));
            GetFreeKeyCommand = new RelayCommand(() => OnGetFreeKeyClicked?.Invoke(this, EventArgs.Empty));
            GetKeyCommand = new RelayCommand(() => OnGetKeyLinkClicked?.Invoke(this, EventArgs.Empty));
        }

        public event Action<string> OnAcceptButtonClicked;
        public event EventHandler OnEnterKeyButtonClicked;
        public event EventHandler OnGetKeyLinkClicked;
        public event EventHandler OnReactivateKeyClicked;
        public event EventHandler OnGetFreeKeyClicked;

        public string Key
        {
            get { return _key; }
            // There is no separate key event here; listeners watch PropertyChanged, which Set
            // raises only when the value actually changes.
            set { Set(ref _key, value); }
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

        /// <summary>
        /// Setting a result shows the checkmark and thank-you text for an accepted key, the cross
        /// and illegal-key text for a refused one; null goes back to the instructions.
        /// </summary>
        public KeyValidationResult KeyValidationResult
        {
            get { return _keyValidationResult; }
            set
            {
                // Assigned directly so the notifications fire even when the same result is
                // assigned again.
                _keyValidationResult = value;
                OnPropertyChanged(nameof(KeyValidationResult));
                OnPropertyChanged(nameof(IsCheckmarkVisible));
                OnPropertyChanged(nameof(IsCrossVisible));
                Text = value == null ? _textProvider.KeyInstructionsText
                    : value.CanAcceptKey ? _textProvider.ThankYouText : _textProvider.IllegalKeyText;
            }
        }

        /// <summary>
        /// Both are false while no result is set, so neither mark shows until a validation arrives.
        /// </summary>
        public bool IsCheckmarkVisible => _keyValidationResult != null && _keyValidationResult.CanAcceptKey;
        public bool IsCrossVisible => _keyValidationResult != null && !_keyValidationResult.CanAcceptKey;

        public ICommand EnterKeyCommand { get; }
        public ICommand ReactivateKeyCommand { get; }
        public ICommand GetFreeKeyCommand { get; }
        public ICommand GetKeyCommand { get; }

        public bool AllowPressKey
        {
            get { return _allowPressKey; }
            set { Set(ref _allowPressKey, value); }
        }

        /// <summary>
        /// Starts false; the state view models' SwitchTo sets it when panels are swapped.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set { Set(ref _isVisible, value); }
        }

        private void EnterKey()
        {
            // The press is reported first and on every execution; example: with a refused key
            // listeners hear the press but OnAcceptButtonClicked stays silent.
            OnEnterKeyButtonClicked?.Invoke(this, EventArgs.Empty);
            if (AllowPressKey && IsCheckmarkVisible)
            {
                OnAcceptButtonClicked?.Invoke(Key);
            }
        }
    }
}
