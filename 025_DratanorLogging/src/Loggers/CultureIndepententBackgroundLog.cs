/*
 * Wraps another ILog so that writes run asynchronously on one dedicated background thread whose
 * culture and UI culture are invariant. Write only queues a task through a TaskFactory bound to
 * the private scheduler, which runs tasks one at a time in queue order. Dispose cancels the shared
 * token, which stops the thread and causes later writes to be dropped. ExceptionLogEntry builds
 * its text on first read, so entries first read by the inner log are formatted on this invariant
 * thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Logging.Loggers
{
    public class CultureIndepententBackgroundLog: ILog, IDisposable
    {
        private readonly ILog _log;
        private readonly TaskFactory _taskFactory;
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        public CultureIndepententBackgroundLog(ILog log)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));

            _taskFactory = new TaskFactory(
                _cts.Token,
                TaskCreationOptions.HideScheduler,
                TaskContinuationOptions.HideScheduler,
                new CultureIndepententTaskScheduler(_cts.Token)
            );
        }

        public void Dispose()
        {
            _cts.Cancel();
            _cts.Dispose();
        }

        public void Write(LogEntryPackage package)
        {
            _taskFactory.StartNew(() =>
            {
                // This method runs in one of the scheduler’s threads with Invariant culture/UI set by the thread.
                try
                {
                    _log.Write(package);
                }
                catch
                {
                }
            }, _cts.Token);
        }

        private sealed class CultureIndepententTaskScheduler : TaskScheduler
        {
            private readonly CancellationToken _cancellationToken;
            private readonly BlockingCollection<Task> _tasks;
            private readonly Thread _thread;

            public CultureIndepententTaskScheduler(CancellationToken cancellationToken)
            {
                _cancellationToken = cancellationToken;
                _tasks = new BlockingCollection<Task>();

                _thread = new Thread(() =>
                {
                    try
                    {
                        // Blocks until a task arrives; cancelling the token throws
                        // OperationCanceledException here, which ends the thread and abandons
                        // queued writes.
                        foreach (var task in _tasks.GetConsumingEnumerable(_cancellationToken))
                        {
                            TryExecuteTask(task);
                        }
                    }
                    catch (OperationCanceledException) { }
                    catch (Exception) { }
                });

                // A background thread does not keep the process alive at exit.
                _thread.IsBackground = true;
                _thread.Name = "CultureIndepententTaskScheduler-" + Guid.NewGuid();

                // Force invariant culture on this thread only
                _thread.CurrentCulture = CultureInfo.InvariantCulture;
                _thread.CurrentUICulture = CultureInfo.InvariantCulture;

                _thread.Start();
            }

            public override int MaximumConcurrencyLevel => 1;

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                return _tasks.ToArray();
            }

            public Boolean IsThread(Thread thread)
            {
                return thread.ManagedThreadId == _thread.ManagedThreadId;
            }
            
            protected override void QueueTask(Task task)
            {
                // After cancellation, new tasks are ignored rather than added to a collection that
                // nothing consumes.
                if (_cancellationToken.IsCancellationRequested)
                    return;
                _tasks.Add(task);
            }

            /// <summary>
            /// Refusing inline runs keeps writes off callers' threads, which may carry a different
            /// culture.
            /// </summary>
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                // Only allow inline execution if we are already on our scheduler thread
                return Thread.CurrentThread.ManagedThreadId == _thread.ManagedThreadId
                       && TryExecuteTask(task);
            }
        }
    }
}
