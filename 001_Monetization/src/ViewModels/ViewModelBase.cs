/*
 * Gives view models change notification: Set stores a value and raises PropertyChanged only when
 * it differs under default equality, and OnPropertyChanged raises it directly for computed
 * properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Monetization.ViewModels
{
    public abstract class ViewModelBase : Common.ViewModels.IViewModelBase
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name when none is passed.
        /// </summary>
        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
