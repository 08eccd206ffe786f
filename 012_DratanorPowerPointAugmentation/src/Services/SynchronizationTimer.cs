/*
 * Two tick sources for synchronization: one emits on a scheduler at a fixed period, the other
 * emits only when Synchronize is called, so ticks can be driven by hand.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Office.Augmentation.Services;

namespace Dratanor.PowerPoint.Augmentation.Services
{
    public class SynchronizationTimer : ISynchronizationTimer
    {
        public SynchronizationTimer(IScheduler scheduler)
        {
            TimeSpan dueTime = ServiceConfiguration.InitialDelay;
            TimeSpan period = ServiceConfiguration.SyncPeriod;
            // Observable.Timer emits 0 after 150 ms and then 1, 2, 3 and so on every 50 ms, on the
            // given scheduler.
            Ticks = Observable.Timer(dueTime, period, scheduler);
        }

        public IObservable<long> Ticks { get; }
    }

    public class ManualSyncronizationTimer : ISynchronizationTimer
    {
        private readonly Subject<long> _subject;
        private int _index;

        public ManualSyncronizationTimer()
        {
            _subject = new Subject<long>();
        }

        public IObservable<long> Ticks => _subject;

        public void Synchronize()
        {
            // Pre-increment makes the first value 1; a Subject keeps no history, so ticks sent
            // before anyone subscribes are lost.
            _subject.OnNext(++_index);
        }
    }
}
