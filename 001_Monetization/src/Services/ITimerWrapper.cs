/*
 * Timer behind an interface, with start, stop, an enabled flag and the System.Timers Elapsed
 * event.
 */
using System.Timers;

namespace Monetization.Services
{
    public interface ITimerWrapper
    {
        void Start();

        void Stop();

        bool IsEnabled { get; set; }

        event ElapsedEventHandler Elapsed;
    }
}
