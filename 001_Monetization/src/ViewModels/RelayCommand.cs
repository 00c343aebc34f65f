/*
 * Adapts a parameterless action to ICommand for binding; the command parameter is ignored.
 */
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Runs its action on every execution; it can always execute.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            // CanExecute never changes, so subscriptions are dropped and the event is never
            // raised.
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
