/*
 * Describes a document window hosted in a top-level window: its presentation, active slide, views,
 * selection, pane split, view transform and native handles. Active-slide and selection events
 * carry the new value as data; the close, pane split, transform and view events carry none.
 * Methods let callers select, deselect or clear the selection.
 */
using System;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Events;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IDocumentWindow
    {
        ISlide ActiveSlide { get; }

        IView ActiveView { get; }

        IApplicationWindow ApplicationWindow { get; }

        IntPtr Handle { get; }

        PaneSplit PaneSplit { get; }

        IPresentation Presentation { get; }

        ISelection Selection { get; }

        ViewTransform Transform { get; }

        IView View { get; }

        IntPtr WorkspaceHandle { get; }

        IEvent<IDocumentWindow, DataEventArgs<ISlide>> ActiveSlideChanged { get; }

        IEvent<IDocumentWindow, EventArgs> Closed { get; }

        IEvent<IDocumentWindow, EventArgs> PaneSplitChanged { get; }

        IEvent<IDocumentWindow, DataEventArgs<ISelection>> SelectionChanged { get; }

        IEvent<IDocumentWindow, EventArgs> TransformChanged { get; }

        IEvent<IDocumentWindow, EventArgs> ViewChanged { get; }

        void Deselect(IObject shape);

        void EnsureSlidePaneIsActive();

        /// <summary>
        /// Takes an array, so several objects are selected in one call.
        /// </summary>
        void Select(IObject[] shapes);

        void Unselect();
    }
}
