/*
 * Builds a snapshot of a PowerPoint document window's panes from the interop window, turning each
 * core pane's view type into a pane object and noting which one is active. Parse walks the
 * window's pane collection once in its own order and puts the shared undefined pane in place of
 * any pane that cannot be mapped. HasSamePanes compares two snapshots pane by pane so a caller can
 * tell whether the layout changed. ResolveActivePane later lines the active pane up with the
 * window's current view type and raises ActivePaneChanged when it differs.
 */
using Dratanor.Events;
using Dratanor.Library;
using Dratanor.Logging;
using Dratanor.Office.Exceptions;
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;


namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Represents the way a window is laid out as a list of panes with one active.
    /// A layout is only relevant when more than a single <see cref="IPane"/> are visible.
    /// </summary>
    public interface IWindowLayout
    {
        /// <summary>
        /// Gets the active <see cref="IPane"/>.
        /// </summary>
        IPane ActivePane { get; }

        /// <summary>
        /// Gets the panes that constitute the window layout, the order is important.
        /// For example the ordering left to right defines that "DocumentWindow.Panes[0]" is the left ListView and
        /// "DocumentWindow.Panes[1]" is the right ListView, if that is a split view layout.
        /// </summary>
        ImmutableArray<IPane> Panes { get; }

        /// <summary>
        /// Occurs when the active <see cref="IPane"/> has been changed.
        /// </summary>
        IEvent<IWindowLayout, EventArgs> ActivePaneChanged { get; }
    }

    internal sealed class WindowLayout : IWindowLayout
    {
        private readonly ImmutableArray<IPaneInternal> _panesInternal;
        /// <summary>
        /// Same elements as _panesInternal seen as the public interface, built once in the
        /// constructor so Panes does no work per call.
        /// </summary>
        private readonly ImmutableArray<IPane> _panes;
        private EventSource<IWindowLayout, EventArgs> _activePaneChanged;
        /// <summary>
        /// The only field that changes after construction; ResolveActivePane replaces it.
        /// </summary>
        private IPaneInternal _activePane;

        private WindowLayout(ImmutableArray<IPaneInternal> panes, IPaneInternal activePane)
        {
            _panesInternal = panes;
            // Parse passes null when no core pane matched the window's active pane, so such a
            // window cannot produce a layout.
            _activePane = activePane ?? throw new ArgumentNullException(nameof(activePane));
            _panes = ImmutableArray<IPane>.CastUp(panes);
        }

        internal IPaneInternal ActivePaneInternal => _activePane;

        public IPane ActivePane => _activePane;

        internal ImmutableArray<IPaneInternal> PanesInternal => _panesInternal;

        public ImmutableArray<IPane> Panes => _panes;

        public IEvent<IWindowLayout, EventArgs> ActivePaneChanged => _activePaneChanged.Get();

        private void OnActivePaneChanged()
        {
            _activePaneChanged.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the view type decides the result: the undefined view reuses the shared instance and
        /// every other mapped view gets a new pane. Title master, normal, print preview and unknown
        /// values throw NotSupportedException, which Parse catches.
        /// </summary>
        private static IPaneInternal ParsePane(PowerPoint.IPane pane, PowerPoint.IPane activePane,
            PowerPoint.IDocumentWindow coreDocumentWindow)
        {
            ViewType viewType = pane.ViewType;
            switch (viewType)
            {
                case ViewType.ViewUndefined:
                    return UndefinedPane.Instance;
                case ViewType.ViewSlide:
                    return new SlidePane();
                case ViewType.ViewSlideMaster:
                    return new SlideMasterPane();
                case ViewType.ViewNotesPage:
                    return new NotesPagePane();
                case ViewType.ViewHandoutMaster:
                    return new HandoutMasterPane();
                case ViewType.ViewNotesMaster:
                    return new NotesMasterPane();
                case ViewType.ViewOutline:
                    return new OutlinePane();
                case ViewType.ViewSlideSorter:
                    return new SlideSorterPane();
                case ViewType.ViewTitleMaster:
                    throw new NotSupportedException("ViewTitleMaster was set as ViewType for a pane.");
                case ViewType.ViewNormal:
                    throw new NotSupportedException("ViewNormal was set as ViewType for a pane.");
                case ViewType.ViewPrintPreview:
                    throw new NotSupportedException("ViewPrintPreview was set as ViewType for a pane.");
                case ViewType.ViewThumbnails:
                    return new ThumbnailsPane();
                case ViewType.ViewMasterThumbnails:
                    return new MasterThumbnailsPane();
                default:
                    throw new NotSupportedException("Unknown ViewType with type: " + viewType);
            }
        }

        /// <summary>
        /// Order matters: [Slide, Thumbnails] against [Thumbnails, Slide] gives false even though
        /// both hold the same panes. The active pane is not compared.
        /// </summary>
        internal bool HasSamePanes([AllowNull]WindowLayout other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            else if (other is null)
            {
                return false;
            }
            else
            {
                // Different lengths cannot match, and this check also keeps the indexed loop below
                // within other's bounds.
                if (other.PanesInternal.Length != PanesInternal.Length)
                {
                    return false;
                }

                for (int i = 0; i < PanesInternal.Length; i++)
                {
                    if (!PanesInternal[i].IsSamePane(other.PanesInternal[i]))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        internal static WindowLayout Parse(PowerPoint.IDocumentWindow coreWindow)
        {
            PowerPoint.IPaneCollection corePanes = coreWindow.Panes;
            PowerPoint.IPane coreActivePane = coreWindow.ActivePane;
            // Capacity is set to the core count because exactly one pane is added per core pane.
            ImmutableArray<IPaneInternal>.Builder panes = ImmutableArray.CreateBuilder<IPaneInternal>(corePanes.Count);
            IPaneInternal activePane = null;
            foreach (PowerPoint.IPane corePane in corePanes)
            {
                IPaneInternal pane;
                try
                {
                    pane = ParsePane(corePane, coreActivePane, coreWindow);
                }
                catch (Exception ex)
                {
                    // Catch some interop exceptions that can happen in some rare cases.
                    Logger.Log(ex);
                    // Any failure becomes the undefined pane, so one bad pane does not stop the
                    // whole layout and positions still line up with the core collection.
                    pane = UndefinedPane.Instance;
                }

                panes.Add(pane);
                // The active pane is found by == on the interop objects, so it is picked even when
                // it was replaced by the undefined pane above.
                if (corePane == coreActivePane)
                {
                    activePane = pane;
                }
            }

            // The ! only silences the nullable warning; a null still reaches the constructor's
            // null check.
            return new WindowLayout(panes.ToImmutable(), activePane!);
        }

        internal void ResolveActivePane(PowerPoint.IDocumentWindow documentWindow)
        {
            ViewType actualViewType;
            try
            {
                actualViewType = documentWindow.ActivePane.ViewType;
            }
            catch (MemberNotAvailableException)
            {
                // An unavailable active pane counts as undefined, which then matches the undefined
                // pane if the layout holds one.
                actualViewType = ViewType.ViewUndefined;
            }

            // The event is raised only when the view type differs from the stored active pane's.
            if (_activePane.ViewType == actualViewType) { return; }

            IPaneInternal? candidate = null;
            // No break, so the last match wins: with two slide panes the second one becomes
            // active.
            foreach (IPaneInternal pane in _panesInternal)
            {
                if (pane.ViewType == actualViewType)
                {
                    candidate = pane;
                }
            }

            if (candidate is not null)
            {
                _activePane = candidate;
            }
            else
            {
                // With no pane of that view type the active pane falls back to the undefined pane,
                // and the event is still raised.
                _activePane = UndefinedPane.Instance;
            }

            OnActivePaneChanged();
        }
    }
}
