// Stand-in for System.Reactive.Concurrency.DispatcherScheduler, the Rx scheduler that runs work on a WPF dispatcher.
// The System.Reactive package builds it only for windows10.0.19041 targets; the add-in targets net10.0-windows, where
// the package's build lacks it. Only what the add-in calls: a scheduler over a dispatcher, the current thread's one,
// and scheduling work on the dispatcher, at once or after a delay (through a dispatcher timer).

using System.Reactive.Disposables;
using System.Windows.Threading;

namespace System.Reactive.Concurrency
{
    public sealed class DispatcherScheduler : LocalScheduler
    {
        public DispatcherScheduler(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
        }

        /// <summary>
        /// The scheduler over the dispatcher of the calling thread.
        /// </summary>
        public static DispatcherScheduler Current =>
            new DispatcherScheduler(Dispatcher.FromThread(Thread.CurrentThread)
                ?? throw new InvalidOperationException("The current thread has no dispatcher."));

        public Dispatcher Dispatcher { get; }

        public override IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));

            var work = new SingleAssignmentDisposable();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!work.IsDisposed)
                    work.Disposable = action(this, state);
            }));
            return work;
        }

        public override IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));

            var delay = Scheduler.Normalize(dueTime);
            if (delay == TimeSpan.Zero)
                return Schedule(state, action);

            var work = new MultipleAssignmentDisposable();
            var timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher) { Interval = delay };
            timer.Tick += (sender, args) =>
            {
                timer.Stop();
                if (!work.IsDisposed)
                    work.Disposable = action(this, state);
            };
            work.Disposable = Disposable.Create(timer.Stop);
            timer.Start();
            return work;
        }
    }
}
