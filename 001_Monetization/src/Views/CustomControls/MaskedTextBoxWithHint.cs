/*
 * Limits a hinted text box to a MaskedTextProvider pattern. The preview stage checks each input
 * against the mask and passes the result through _newTextIsValid to the text-input stage. That
 * stage then either lets the base control apply the input or marks the event handled so it is
 * dropped. After an accepted input, text that no longer fits is reverted and the caret skips
 * literal mask characters. Mask must be set first: until then the flag keeps its default of false,
 * and all text input is dropped.
 */
using System.ComponentModel;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Monetization.Views.CustomControls
{
    /// <summary>
    ///     Represents a TextBox control with mask and hint
    /// </summary>
    public class MaskedTextBoxWithHint : TextBoxWithHint
    {
        /// <summary>
        ///     Gets or sets whether the space key is ignored.
        /// </summary>
        public bool IgnoreSpace { get; set; } = true;

        private MaskedTextProvider _maskedTextProvider;
        private bool _newTextIsValid;

        /// <summary>
        ///     Gets or sets the input mask.
        /// </summary>
        /// <value>
        ///     The input mask.
        /// </value>
        /// <remarks>
        ///     This is the same as <see cref="MaskedTextProvider.Mask" />
        /// </remarks>
        public string Mask
        {
            get { return _maskedTextProvider == null ? string.Empty : _maskedTextProvider.Mask; }
            // Each assignment swaps in a new, empty provider that uses a space as its prompt
            // character.
            set { _maskedTextProvider = new MaskedTextProvider(value) {PromptChar = ' '}; }
        }


        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Insert || (e.Key == Key.Space && IgnoreSpace))
            {
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }


        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (_maskedTextProvider != null)
            {
                // A single character is checked at the caret position. A longer composition is
                // checked as a whole string from the start of the mask.
                _newTextIsValid = e.Text.Length == 1
                    ? _maskedTextProvider.VerifyChar(e.Text[0], CaretIndex, out _)
                    : _maskedTextProvider.VerifyString(e.Text, out _, out _);
            }

            base.OnPreviewTextInput(e);
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            string oldLocalText = Text;
            if (_newTextIsValid)
            {
                base.OnTextInput(e);
                if (!_maskedTextProvider.VerifyString(Text)) Text = oldLocalText;

                // For example, with mask "00/00", typing the second digit leaves the caret at 2,
                // and the loop steps it to 3, past the literal slash.
                while (!_maskedTextProvider.IsEditPosition(CaretIndex) && _maskedTextProvider.Length > CaretIndex)
                {
                    CaretIndex++;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

    }
}
