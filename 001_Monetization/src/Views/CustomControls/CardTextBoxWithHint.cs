/*
 * Keeps a card-number text box showing the masked form returned by CardParser. After the base
 * control handles a text change or text input, the text is parsed again and the masked result
 * replaces it. Insert is always swallowed before the base control sees it, and Space is too while
 * IgnoreSpace is true.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Input;
using Monetization.Payments.Stripe.CardParsing;

namespace Monetization.Views.CustomControls
{
    public class CardTextBoxWithHint : TextBoxWithHint
    {
        public bool IgnoreSpace { get; set; } = true;
        private readonly CardParser _cardParser;


        public CardTextBoxWithHint()
        {
           _cardParser =  new CardParser();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Insert || (e.Key == Key.Space && IgnoreSpace))
            {
                e.Handled = true;
            }

            base.OnPreviewKeyDown(e);
        }

        protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e)
        {
            UpdateTextField(() => base.OnTextChanged(e));
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            UpdateTextField(() => base.OnTextInput(e));
        }

        private void UpdateTextField(Action action)
        {
            var oldLocalText = Text;
            var caretIndex = CaretIndex;
            action.Invoke();
            var result = _cardParser.Parse(Text);
            // If the masked result equals the text from before the edit, the old text and caret
            // are put back so the caret does not jump. Otherwise the caret moves to the end only
            // when masking changed what the base handler produced.
            if (result.MaskedCardNumber == oldLocalText)
            {
                Text = oldLocalText;
                CaretIndex = caretIndex;
                return;
            }
            var positionChanged = Text != result.MaskedCardNumber;
            Text = result.MaskedCardNumber;
            if (positionChanged)
            {
                CaretIndex = result.MaskedCardNumber.Length;
            }
        }

    }
}
