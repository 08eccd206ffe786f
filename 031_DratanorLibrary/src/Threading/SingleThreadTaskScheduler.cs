/*
 * Runs queued tasks in order on one dedicated background thread that the constructor creates and
 * starts. Inlining is allowed only on that thread, so task bodies run only there.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Library.Threading
{
    public sealed class SingleThreadTaskScheduler : TaskScheduler
    {
        public SingleThreadTaskScheduler()
        {
            _tasks = new BlockingCollection<Task>();
            _thread = new Thread(() =>
                {
                    // The consuming loop blocks while the queue is empty; as a background thread
                    // it does not keep the process alive.
                    foreach (Task t in _tasks.GetConsumingEnumerable())
                    {
                        TryExecuteTask(t);
                    }
                }
            )
            {
                // The GUID suffix gives each instance's thread a distinct name.
                IsBackground = true,
                Name = "SingleThreadTaskScheduler-" + Guid.NewGuid().ToString(),
            };
            _thread.Start();
        }

        public override int MaximumConcurrencyLevel { get { return 1; } }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return _tasks.ToArray();
        }

        /// <summary>
        /// Compares managed thread IDs, letting callers check whether they are already on the
        /// worker.
        /// </summary>
        public bool IsThread(Thread thread)
        {
            return thread.ManagedThreadId == _thread.ManagedThreadId;
        }

        protected override void QueueTask(Task task)
        {
            _tasks.Add(task);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return Thread.CurrentThread.ManagedThreadId == _thread.ManagedThreadId
                && TryExecuteTask(task);
        }

        private BlockingCollection<Task> _tasks;
        private readonly Thread _thread;
    }
}
