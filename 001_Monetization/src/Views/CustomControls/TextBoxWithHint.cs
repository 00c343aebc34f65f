using System.Windows;
using System.Windows.Controls;

namespace Monetization.Views.CustomControls
{
    /// <summary>
    /// A TextBox that carries a hint for its template to show while the box is empty.
    /// </summary>
    public class TextBoxWithHint : TextBox
    {
        public static readonly DependencyProperty HintProperty =
                DependencyProperty.Register("Hint", typeof(string), typeof(TextBoxWithHint), new PropertyMetadata(string.Empty));

        public string Hint
        {
            get { return (string)GetValue(HintProperty); }
            set { SetValue(HintProperty, value); }
        }
    }
}
