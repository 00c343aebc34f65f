/*
 * Tray offer popup view model with change notification, a settable waiting time, and events for
 * closing the offer and speeding up.
 */
using System;
using System.ComponentModel;

namespace Monetization.ViewModels
{
    public interface ITrayOfferPopupViewModel : INotifyPropertyChanged
    {
        event Action OfferClosed;

        event Action SpeedUp;

        TimeSpan WaitingTime { get; set; }
    }
}
