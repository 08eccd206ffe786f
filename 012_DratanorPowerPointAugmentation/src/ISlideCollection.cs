/*
 * Declares a presentation's slide list: a count, insert and remove events that carry immutable
 * arrays so one event can report several slides, an order event, and adding by layout or from a
 * file. The internal variant enumerates internal slides, maps core slides to augmented ones and
 * exposes synchronization.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideCollection : IEnumerable<ISlide>
    {
        int Count { get; }

        IEvent<ISlideCollection, DataEventArgs<ImmutableArray<ISlide>>> Inserted { get; }
        IEvent<ISlideCollection, System.EventArgs> OrderChanged { get; }
        IEvent<ISlideCollection, DataEventArgs<ImmutableArray<ISlide>>> Removed { get; }

        ISlide AddSlide(int index, ICustomLayout customLayout);
        int InsertFromFile(string fileName, int index, int slideStart, int slideEnd);
    }

    internal interface ISlideCollectionInternal : ISlideCollection, IEnumerable<ISlideInternal>
    {
        void CheckSynchronize(ISlide slide);
        ISlideInternal GetAugmented(PowerPoint.ISlide slide);
        void Synchronize();
    }
}
