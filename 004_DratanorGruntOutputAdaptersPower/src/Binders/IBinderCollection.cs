/*
 * An enumerable set of binders with explicit Add and Remove. It raises Inserted and Removed events
 * that carry the affected binder, so listeners can track which binders belong to the set.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IBinderCollection<T> : IEnumerable<T> where T : class
    {
        IEvent<IBinderCollection<T>, DataEventArgs<T>> Inserted { get; }
        IEvent<IBinderCollection<T>, DataEventArgs<T>> Removed  { get; }

        void Add(T binder);
        void Remove(T binder);
    }
}
