/*
 * Declares a countable, enumerable set of document windows whose Inserted and Removed events carry
 * the affected window as data. The internal variant adds a Synchronize step.
 */
using System.Collections.Generic;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IDocumentWindowCollection : IEnumerable<IDocumentWindow>
    {
        int Count { get; }

        IEvent<IDocumentWindowCollection, DataEventArgs<IDocumentWindow>> Inserted { get; }
        IEvent<IDocumentWindowCollection, DataEventArgs<IDocumentWindow>> Removed { get; }
    }

    internal interface IDocumentWindowCollectionInternal : IDocumentWindowCollection
    {
        void Synchronize();
    }
}
