/*
 * Creates Rx timers on the injected scheduler: each observable fires first after dueTime and then
 * every period, emitting a tick count that starts at zero.
 */
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Services
{
    public class TimerFactory : ITimerFactory
    {
        private IScheduler _scheduler;

        public TimerFactory(IScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        public IObservable<long> CreateTimer(TimeSpan dueTime, TimeSpan period)
        {
            return Observable.Timer(dueTime, period, _scheduler);
        }
    }
}
