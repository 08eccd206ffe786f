using System;

using Dratanor.Foundation;

namespace Dratanor.Foundation
{
    /// <summary>
    /// Each Pipe variant calls the function only when the source has a value; an empty source gives
    /// an empty result and the function never runs. Pipe itself has no such check and always calls
    /// the function, even when the target is null.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Marks an object to be returned as provided type
        /// </summary>
        public static Maybe<TR> As<TR>(this object @object) where TR : class
            => @object is TR r ? new Maybe<TR>(r) : Maybe<TR>.Empty;

        /// <summary>
        /// Take a value and apply a function to it
        /// </summary>
        public static Maybe<TR> PipeMaybe<T, TR>(this Maybe<T> target, Func<T, Maybe<TR>> func) where T : class where TR : class
            => target.HasValue ? func(target.Value) : Maybe<TR>.Empty;

        /// <summary>
        /// Take a value and apply a function to it
        /// </summary>
        public static Maybe<TR> PipeMaybe<T, TR>(this Maybe<T> target, Func<T, TR> func) where T : class where TR : class
            => target.HasValue ? (Maybe<TR>)func(target.Value) : Maybe<TR>.Empty;

        /// <summary>
        /// Take a value and apply a function to it
        /// </summary>
        public static Maybe<TR> PipeMaybe<T, TR>(this T? target, Func<T, Maybe<TR>> func) where T : struct where TR : class
            => target.HasValue ? func(target.Value) : (Maybe<TR>)default(TR);

        /// <summary>
        /// Take a value and apply a function to it
        /// </summary>
        public static Maybe<TR> PipeMaybe<T, TR>(this T? target, Func<T, TR> func) where T : struct where TR : class
            => target.HasValue ? (Maybe<TR>)func(target.Value) : (Maybe<TR>)default(TR);

        /// <summary>
        /// Take a value and apply a function to it
        /// </summary>
        public static TR? PipeMaybe<T, TR>(this Maybe<T> target, Func<T, TR?> func) where T : class where TR : struct
            => target.HasValue ? func(target.Value) : default(TR?);

        /// <summary>
        /// Take a value and apply a function to it
        /// </summary>
        public static TR? PipeNullable<T, TR>(this Maybe<T> target, Func<T, TR?> func) where T : class where TR : struct
            => target.HasValue ? func(target.Value) : default(TR?);

        /// <summary>
        /// Take a value and apply a function to it
        /// </summary>
        public static TR? PipeNullable<T, TR>(this Maybe<T> target, Func<T, TR> func) where T : class where TR : struct
            => target.HasValue ? func(target.Value) : default(TR?);

        /// <summary>
        /// Take a value and apply a function to it
        /// </summary>
        public static TR? PipeNullable<T, TR>(this T? target, Func<T, TR?> func) where T : struct where TR: struct
            => target.HasValue ? func(target.Value) : default(TR?);

        /// <summary>
        /// Take a value and apply a function to it
        /// </summary>
        public static TR? PipeNullable<T, TR>(this T? target, Func<T, TR> func) where T : struct where TR : struct
            => target.HasValue ? func(target.Value) : default(TR?);

        /// <summary>
        /// Take a value and apply a function to it
        /// </summary>
        public static TR Pipe<T, TR>(this T target, Func<T, TR> func)
            => func(target);

        /// <summary>
        /// Applies the function to a reference that is not null; a null reference gives null and
        /// the function never runs.
        /// </summary>
        public static TR? PipeIfNotNull<T, TR>(this T? target, Func<T, TR> func) where T : class where TR : class
            => target is null ? null : func(target);

        /// <summary>
        /// Returns the held value, or throws the given exception when the Maybe is empty. The
        /// caller builds the exception before the call, so its construction cost is paid even when
        /// nothing is thrown. If ex is null and the Maybe is empty, the throw raises
        /// NullReferenceException instead.
        /// </summary>
        public static T Unwrap<T>(this Maybe<T> target, Exception ex) where T : class
            => target.HasValue ? target.Value : throw ex;

        /// <summary>
        /// Nullable counterpart of the Maybe overload, with the same rules. The exception is thrown
        /// only when HasValue is false, and a null ex surfaces as NullReferenceException.
        /// </summary>
        public static T Unwrap<T>(this T? target, Exception ex) where T : struct
            => target.HasValue ? target.Value : throw ex;
    }
}
