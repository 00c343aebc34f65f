/*
 * Base user control that gives derived controls and XAML a bindable InputFieldGotFocusCommand
 * dependency property with a null default. The shown class only stores and returns the command and
 * never runs it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Monetization.Views.CustomControls
{
    public class EmailAddressControlBase : UserControl
    {
        public static readonly DependencyProperty InputFieldGotFocusCommandProperty = DependencyProperty.Register("InputFieldGotFocusCommand", typeof(ICommand), typeof(EmailAddressControlBase), new PropertyMetadata(null));

        public ICommand InputFieldGotFocusCommand
        {
            get { return (ICommand)GetValue(InputFieldGotFocusCommandProperty); }
            set { SetValue(InputFieldGotFocusCommandProperty, value); }
        }
    }
}
