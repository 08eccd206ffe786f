/*
 * Holds binders in an immutable list that each change replaces, so an enumeration works on a
 * snapshot that later adds and removes leave untouched. Add always appends and raises Inserted,
 * even for a binder that is already present. Remove takes out only the first match and raises
 * Removed only when the list actually changed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// The binders one parent tracks, in the order they were added; adding and removing raise
    /// Inserted and Removed with the binder concerned.
    /// </summary>
    public sealed class BinderCollection<T> : IBinderCollection<T> where T : class
    {
        private ImmutableList<T> _binders = ImmutableList<T>.Empty;
        private EventSource<IBinderCollection<T>, DataEventArgs<T>> _inserted;
        private EventSource<IBinderCollection<T>, DataEventArgs<T>> _removed;

        public IEvent<IBinderCollection<T>, DataEventArgs<T>> Inserted => _inserted.Get();

        public IEvent<IBinderCollection<T>, DataEventArgs<T>> Removed => _removed.Get();

        public void Add(T binder)
        {
            _binders = _binders.Add(binder);
            _inserted.Raise(this, new DataEventArgs<T>(binder));
        }

        public void Remove(T binder)
        {
            var binders = _binders.Remove(binder);
            // ImmutableList.Remove returns the same instance when the binder is absent, so this
            // reference check detects a no-op and skips the Removed event.
            if (binders == _binders)
            {
                return;
            }

            _binders = binders;
            _removed.Raise(this, new DataEventArgs<T>(binder));
        }

        public IEnumerator<T> GetEnumerator() => _binders.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
