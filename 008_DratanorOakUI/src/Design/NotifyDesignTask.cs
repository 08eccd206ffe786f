using System;

namespace Dratanor.Oak.UI.Design
{
    /// <summary>
    /// Creates <see cref="NotifyDesignTask{TResult}"/> instances in a fixed state.
    /// </summary>
    public static class NotifyDesignTask
    {
        public static NotifyDesignTask<TResult> FromError<TResult>(Exception exception) => new(default, false, exception);

        public static NotifyDesignTask<TResult> FromLoading<TResult>() => new(default, true, null);

        public static NotifyDesignTask<TResult> FromSuccess<TResult>(TResult result) => new(result, false, null);
    }

    /// <summary>
    /// Design-time stand-in of a NotifyTask: it shows the views of a loading, loaded or failed task
    /// in the designer, with the same properties.
    /// </summary>
    public sealed class NotifyDesignTask<TResult>
    {
        internal NotifyDesignTask(TResult result, bool isLoading, Exception exception)
        {
            Result = result;
            IsNotCompleted = isLoading;
            InnerException = exception;
        }

        public TResult Result { get; }

        public bool IsNotCompleted { get; }

        public bool IsCompleted => !IsNotCompleted;

        public bool IsFaulted => InnerException != null;

        public bool IsSuccessfullyCompleted => IsCompleted && !IsFaulted;

        public Exception InnerException { get; }

        public string ErrorMessage => InnerException?.Message;
    }
}
