/*
 * Base user control that holds an InputFieldGotFocusCommand dependency property, registered on
 * this type with a null default, so markup can bind a command to it. The class itself only stores
 * and returns the command and never executes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Monetization.Views.CustomControls
{
    public class PaymentCardInfoControlBase : UserControl
    {
        public static readonly DependencyProperty InputFieldGotFocusCommandProperty =
                DependencyProperty.Register("InputFieldGotFocusCommand", typeof(ICommand), typeof(PaymentCardInfoControlBase), new PropertyMetadata(null));

        public ICommand InputFieldGotFocusCommand
        {
            get
            {
                return (ICommand)GetValue(InputFieldGotFocusCommandProperty);
            }
            set
            {
                SetValue(InputFieldGotFocusCommandProperty, value);
            }
        }
    }
}
