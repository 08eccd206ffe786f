using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A task without a result that a view can bind to: it reports by property change when the
    /// task completes, and exposes its error instead of throwing.
    /// </summary>
    public sealed class NotifyTask : INotifyPropertyChanged
    {
        private NotifyTask(Task task)
        {
            Task = task ?? throw new ArgumentNullException(nameof(task));
            TaskCompletion = task.IsCompleted ? System.Threading.Tasks.Task.CompletedTask : WatchTaskAsync(task);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task Task { get; }

        public Task TaskCompletion { get; }

        public bool IsCompleted => Task.IsCompleted;

        public bool IsNotCompleted => !Task.IsCompleted;

        public bool IsSuccessfullyCompleted => Task.Status == TaskStatus.RanToCompletion;

        public bool IsFaulted => Task.IsFaulted;

        public string ErrorMessage => Task.Exception?.InnerException?.Message;

        public static NotifyTask Create(Task task) => new(task);

        public static NotifyTask<TResult> Create<TResult>(Task<TResult> task) => new(task);

        private async Task WatchTaskAsync(Task task)
        {
            try
            {
                await task;
            }
            catch
            {
                // The error is reported through IsFaulted and ErrorMessage.
            }

            foreach (var name in new[] { nameof(IsCompleted), nameof(IsNotCompleted), nameof(IsSuccessfullyCompleted), nameof(IsFaulted), nameof(ErrorMessage) })
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// A task that a view can bind to: it reports by property change when the task completes, and
    /// exposes its result or its error instead of throwing.
    /// </summary>
    public sealed class NotifyTask<TResult> : INotifyPropertyChanged
    {
        internal NotifyTask(Task<TResult> task)
        {
            Task = task ?? throw new ArgumentNullException(nameof(task));
            if (!task.IsCompleted)
                TaskCompletion = WatchTaskAsync(task);
            else
                TaskCompletion = System.Threading.Tasks.Task.CompletedTask;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task<TResult> Task { get; }

        /// <summary>
        /// Completes when the task has completed and the change has been reported; it never faults.
        /// </summary>
        public Task TaskCompletion { get; }

        public TResult Result => Task.Status == TaskStatus.RanToCompletion ? Task.Result : default;

        public bool IsCompleted => Task.IsCompleted;

        public bool IsNotCompleted => !Task.IsCompleted;

        public bool IsSuccessfullyCompleted => Task.Status == TaskStatus.RanToCompletion;

        public bool IsCanceled => Task.IsCanceled;

        public bool IsFaulted => Task.IsFaulted;

        public Exception InnerException => Task.Exception?.InnerException;

        public string ErrorMessage => InnerException?.Message;

        private async Task WatchTaskAsync(Task task)
        {
            try
            {
                await task;
            }
            catch
            {
                // The error is reported through IsFaulted and ErrorMessage.
            }

            var changed = task.Status == TaskStatus.RanToCompletion
                ? new[] { nameof(Result), nameof(IsSuccessfullyCompleted) }
                : task.IsCanceled ? new[] { nameof(IsCanceled) } : new[] { nameof(IsFaulted), nameof(InnerException), nameof(ErrorMessage) };
            foreach (var name in new[] { nameof(IsCompleted), nameof(IsNotCompleted) }.Concat(changed))
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
