/*
 * View model for the already-have-key dialog. It holds the typed key, a status text, a
 * field-disabled flag, a validation result, and checkmark and cross visibility flags. Its commands
 * cover key entry, accept, close and reactivate. Its events report accept, key change and
 * reactivate click, each carrying the key string, plus cancel.
 */
using System;
using System.Windows.Input;
using Common.Tools;

namespace Monetization.ViewModels
{
    public interface IAlreadyHaveKeyViewModel : Common.ViewModels.IViewModelBase
    {
        string Key { get; set; }
        string Text { get; set; }

        bool IsEnterKeyFieldDisabled { get; set; }

        KeyValidationResult KeyValidationResult { get; set; }
        bool IsCheckmarkVisible { get; }
        bool IsCrossVisible { get; }

        ICommand EnterKeyCommand { get; }
        ICommand AcceptCommand { get; }
        ICommand CloseCommand { get; }
        ICommand ReactivateKeyCommand { get; }

        event Action<string> OnAcceptButtonClicked;
        event Action<string> OnKeyPropertyChanged;
        event Action<string> OnReactivateLinkClicked;
        event Action OnCancel;
    }
}
