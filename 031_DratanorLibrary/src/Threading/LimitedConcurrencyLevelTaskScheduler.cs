/*
 * QueueTask appends each task to a shared linked list. It starts a thread-pool worker loop only
 * while fewer loops than the limit are active. Each loop keeps taking tasks from the front until
 * the list is empty and then ends. All access to the list and to the loop count goes through a
 * lock on the list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Library.Threading
{
    /// <summary>
    /// Runs queued tasks on the thread pool in the order they were queued, never more than the
    /// given number at once. Tasks are not inlined, so the limit holds for every task.
    /// </summary>
    public sealed class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        private readonly int _maximumConcurrencyLevel;
        private readonly LinkedList<Task> _tasks = new LinkedList<Task>();
        /// <summary>
        /// Worker loops queued or running, from 0 up to the maximum; read and written only under
        /// the lock on _tasks.
        /// </summary>
        private int _running;

        public LimitedConcurrencyLevelTaskScheduler(int maximumConcurrencyLevel)
        {
            // With a limit of 0 no loop would ever start, so any limit below 1 is rejected.
            if (maximumConcurrencyLevel < 1)
                throw new ArgumentOutOfRangeException(nameof(maximumConcurrencyLevel));

            _maximumConcurrencyLevel = maximumConcurrencyLevel;
        }

        public override int MaximumConcurrencyLevel => _maximumConcurrencyLevel;

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (_tasks)
                return _tasks.ToArray();
        }

        protected override void QueueTask(Task task)
        {
            lock (_tasks)
            {
                _tasks.AddLast(task);
                // At the limit, a running loop will reach the task, so no new loop starts. With
                // limit 2 and three tasks queued at once, two loops start and the third task waits
                // for whichever loop frees first.
                if (_running == _maximumConcurrencyLevel)
                    return;
                // Counted inside the lock so that concurrent QueueTask calls cannot start more
                // loops than the limit.
                _running++;
            }

            ThreadPool.UnsafeQueueUserWorkItem(_ => RunQueuedTasks(), null);
        }

        /// <summary>
        /// Refusing inline execution keeps every task on a counted loop.
        /// </summary>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;

        private void RunQueuedTasks()
        {
            while (true)
            {
                Task task;
                lock (_tasks)
                {
                    // The count drops under the same lock that saw the list empty, so a task added
                    // right after sees the lower count and starts a new loop instead of being
                    // stranded.
                    if (_tasks.Count == 0)
                    {
                        _running--;
                        return;
                    }

                    task = _tasks.First.Value;
                    _tasks.RemoveFirst();
                }

                // Runs outside the lock so the loops execute in parallel and a running task can
                // queue more tasks without blocking.
                TryExecuteTask(task);
            }
        }
    }
}
