/*
 * Builds the tick stream once at construction from an Rx timer.
 */
using System;
using System.Reactive.Linq;

namespace Dratanor.PowerPoint.Augmentation.Services
{
    public class SyncronizationTimer : ISyncronizationTimer
    {
        public SyncronizationTimer()
        {
            var dueTime = TimeSpan.FromMilliseconds(150);
            var sampleInterval = TimeSpan.FromMilliseconds(50);
            // Each subscriber starts its own timer, so tick 0 arrives 150 ms after subscribing and
            // tick 1 at 200 ms.
            Ticks = Observable.Timer(dueTime, sampleInterval);
        }

        public IObservable<long> Ticks
        {
            get;
        }
    }
}
