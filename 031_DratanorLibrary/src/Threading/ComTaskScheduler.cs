/*
 * Runs tasks one at a time on a native thread that initializes COM before draining a blocking
 * queue. QueueTask feeds the queue, and the worker consumes it until Dispose completes adding. The
 * worker itself disposes the queue once its loop ends, so queuing after Dispose fails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Foundation;

namespace Dratanor.Library.Threading
{

    public sealed class ComTaskScheduler : TaskScheduler, IDisposable
    {

        public ComTaskScheduler(Int32 numberOfThreads)
        {
            // Only a single worker is supported; any other count throws.
            if (numberOfThreads != 1) throw new ArgumentOutOfRangeException("numberOfThreads", "Concurrency must be 1");
            // The delegate is kept in a field so it stays reachable while native code holds the
            // function pointer made from it.
            _threadStartRoutine = new ThreadStartRoutineDelegate(ThreadStartRoutine);
            UInt32 threadId;
            _thread = CreateThread(IntPtr.Zero, 0, Marshal.GetFunctionPointerForDelegate(_threadStartRoutine), IntPtr.Zero, 0, out threadId);
        }

        [DllImport("/Applications/Microsoft PowerPoint.app/Contents/Frameworks/COMBase.framework/Versions/A/COMBase", EntryPoint = "CoInitializeEx")]
        private static extern Int32 CoInitializeEx(IntPtr pvReserved, Int32 dwCoInit);

        [DllImport("/Applications/Microsoft PowerPoint.app/Contents/Frameworks/WLMKernel.framework/Versions/Current/WLMKernel", EntryPoint = "CreateThread")]
        private static extern IntPtr CreateThread(
            IntPtr lpThreadAttributes,
            UInt32 dwStackSize,
            IntPtr lpStartAddress,
            IntPtr lpParameter,
            UInt32 dwCreationFlags,
            out UInt32 lpThreadId);
        private void ThreadStartRoutine()
        {
            // COM is initialized on the worker before its first task, so every task runs on an
            // initialized thread.
            CoInitializeEx(IntPtr.Zero, 0);
            // Any exception ends the worker silently. The worker disposes the queue once it is done
            // with it.
            try
            {
                foreach (var task in _tasks.GetConsumingEnumerable())
                {
                    TryExecuteTask(task);
                }
            }
            catch
            {
            }
            finally
            {
                _tasks.Dispose();
            }
        }
        private delegate void ThreadStartRoutineDelegate();
        public override Int32 MaximumConcurrencyLevel
        {
            get
            {
                return 1;
            }
        }

        public void Dispose()
        {
            // When CompareExchangeTo returns true the call ends at once, so repeated calls do
            // nothing more.
            if (_isDisposed.CompareExchangeTo(true))
                return;
            // The consuming loop ends after the tasks already queued have run; later QueueTask
            // calls then throw InvalidOperationException.
            _tasks.CompleteAdding();
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            // Returns a snapshot of the pending tasks, which debuggers use.
            return _tasks.ToImmutableArray();
        }

        protected override void QueueTask(Task task)
        {
            _tasks.Add(task);
        }

        protected override Boolean TryExecuteTaskInline(Task task, Boolean taskWasPreviouslyQueued)
        {
            // Inlining happens only on a single-threaded apartment thread; otherwise false leaves
            // the task to the queue.
            return Thread.CurrentThread.GetApartmentState() == ApartmentState.STA && TryExecuteTask(task);
        }

        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly BlockingCollection<Task> _tasks = new BlockingCollection<Task>();

        private readonly ThreadStartRoutineDelegate _threadStartRoutine;
        private readonly IntPtr _thread;
    }
}
