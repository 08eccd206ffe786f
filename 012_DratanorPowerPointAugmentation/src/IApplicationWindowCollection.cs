/*
 * An enumerable set of top-level windows that also reports a count and raises events on insertion
 * and removal, each carrying the affected window as data.
 */
using Dratanor.Library.Events.EventArguments;
using Dratanor.PowerPoint.Augmentation;
using System.Collections.Generic;
using Dratanor.Events;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IApplicationWindowCollection : IEnumerable<IApplicationWindow>
    {
        int Count { get; }

        IEvent<IApplicationWindowCollection, DataEventArgs<IApplicationWindow>> Inserted { get; }

        IEvent<IApplicationWindowCollection, DataEventArgs<IApplicationWindow>> Removed { get; }
    }
}
