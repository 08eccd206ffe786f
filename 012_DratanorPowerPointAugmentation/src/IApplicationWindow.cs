/*
 * Describes one top-level host window: its native handle, the document window it currently hosts,
 * activation, and events for closing and for a change of hosted document window.
 */
using System;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Events;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IApplicationWindow
    {
        IDocumentWindow DocumentWindow { get; }

        IntPtr Handle { get; }

        IEvent<IApplicationWindow, EventArgs> Closed { get; }

        IEvent<IApplicationWindow, DataEventArgs<IDocumentWindow>> DocumentWindowChanged { get; }

        void Activate();
    }
}
