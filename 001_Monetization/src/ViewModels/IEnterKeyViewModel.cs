/*
 * Enter-key screen view model. It holds the key and text, a field-disabled flag, a validation
 * result, and checkmark and cross flags. Its commands cover enter, reactivate, free key and get
 * key. Accept carries the key as a string, while the button and link clicks are plain EventHandler
 * events.
 */
using System;
using System.Windows.Input;
using Common.Tools;

namespace Monetization.ViewModels
{
    public interface IEnterKeyViewModel : IViewModelWithVisibility
    {
        string Key { get; set; }
        string Text { get; set; }

        bool IsEnterKeyFieldDisabled { get; set; }

        KeyValidationResult KeyValidationResult { get; set; }
        bool IsCheckmarkVisible { get; }
        bool IsCrossVisible { get; }

        ICommand EnterKeyCommand { get; }
        ICommand ReactivateKeyCommand { get; }
        ICommand GetFreeKeyCommand { get; }

        ICommand GetKeyCommand { get; }

        /// <summary>
        /// AllowPressKey is a settable flag, separate from IsEnterKeyFieldDisabled.
        /// </summary>
        bool AllowPressKey { get; set; }

        event Action<string> OnAcceptButtonClicked;

        event EventHandler OnEnterKeyButtonClicked;
        event EventHandler OnGetKeyLinkClicked;
        event EventHandler OnReactivateKeyClicked;
        event EventHandler OnGetFreeKeyClicked;
    }
}
