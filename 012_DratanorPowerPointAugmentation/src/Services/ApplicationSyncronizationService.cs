/*
 * Drives periodic synchronization: each timer tick calls the strategy's Tick unless a skip
 * countdown is running or the service is suspended. When Tick throws, the error is logged and the
 * next 40 ticks are dropped, about two seconds with the 50 ms period timer. Start and Stop are
 * idempotent and attach or detach the tick subscription.
 */
using System;
using System.Reactive.Concurrency;
using Dratanor.Office.Augmentation.Services;
using Dratanor.PowerPoint.Augmentation.Synchronization;
using Dratanor.Logging;
using System.Reactive.Disposables;
using Dratanor.Library.Optimization;


namespace Dratanor.PowerPoint.Augmentation.Services
{
    internal class ApplicationSyncronizationService
    {
        private readonly ISynchronizationStrategy _strategy;
        private readonly SerialDisposable _subscription;
        private readonly ISynchronizationTimer _timer;
        private readonly SuspendService _suspendService = new SuspendService();
        private int _skip;
        private bool _started;

        internal ApplicationSyncronizationService(ISynchronizationTimer timer, ISynchronizationStrategy strategy)
        {
            _timer = timer ?? throw new ArgumentNullException(nameof(timer));
            _strategy = strategy ?? throw new ArgumentNullException(nameof(strategy));
            _subscription = new SerialDisposable();
        }

        /// <summary>
        /// The countdown is checked before the suspension, so ticks keep using up skips while the
        /// service is suspended.
        /// </summary>
        private void SyncTick(long stepIndex)
        {
            if (_skip > 0)
            {
                _skip--;
                return;
            }

            if (_suspendService.IsSuspended) return;

            try
            {
                _strategy.Tick();
            }
            catch (Exception e)
            {
                _skip = ServiceConfiguration.SkipTicksOnUnhandledException;
                Logger.Log(e);
            }
        }

        internal void Start()
        {
            if (_started) return;
            _started = true;
            _subscription.Disposable = _timer.Ticks.Subscribe(SyncTick);
        }

        internal void Stop()
        {
            if (!_started) return;
            _started = false;
            // SerialDisposable disposes its current subscription when replaced, so assigning null
            // unsubscribes from the timer.
            _subscription.Disposable = null;
        }

        /// <summary>
        /// Delegates to the suspend service; SyncTick skips the strategy whenever that service
        /// reports being suspended.
        /// </summary>
        internal IDisposable Suspend()
        {
            return _suspendService.Suspend();
        }
    }
}
