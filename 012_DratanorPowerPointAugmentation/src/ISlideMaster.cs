/*
 * Declares a slide master with its theme, custom layouts, guides and theme-change event. The
 * master collection counts masters and reports insertions and removals. The internal collection
 * enumerates internal masters and offers a per-master check, a deep resync and a Synchronize that
 * returns a bool.
 */
using System;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideMaster : IFeatureTheme
    {
        ICustomLayoutCollection CustomLayouts { get; }

        IGuideCollection Guides { get; }

        IEvent<ISlideMaster, EventArgs> ThemeChanged { get; }
    }

    public interface ISlideMasterCollection : System.Collections.Generic.IEnumerable<ISlideMaster>
    {
        int Count { get; }
        IEvent<ISlideMasterCollection, SlideMasterEventArgs> Inserted { get; }
        IEvent<ISlideMasterCollection, SlideMasterEventArgs> Removed { get; }
    }

    internal interface ISlideMasterCollectionInternal : ISlideMasterCollection, System.Collections.Generic.IEnumerable<ISlideMasterInternal>
    {
        void CheckSynchronize(ISlideMasterInternal slideMaster);
        void DeepSynchronize();
        bool Synchronize();
    }
}
