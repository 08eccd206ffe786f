/*
 * An enumerable set of custom layouts with a count and three events: insertion and removal each
 * carry the affected layout, while a change of order carries no data.
 */
using System;
using System.Collections.Generic;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Events;
using Dratanor.PowerPoint.Augmentation.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ICustomLayoutCollection : IEnumerable<ICustomLayout>
    {
        int Count { get; }
        IEvent<ICustomLayoutCollection, CustomLayoutEventArgs> Inserted { get; }
        IEvent<ICustomLayoutCollection, EventArgs> OrderChanged { get; }
        IEvent<ICustomLayoutCollection, CustomLayoutEventArgs> Removed { get; }
    }
}
