/*
 * Builds a typed snapshot of a document window's panes and view, and keeps its active pane
 * current. Parse resolves each core pane through ParsePane, falling back to the UndefinedPane
 * singleton. GetView then picks the View subclass from the window's view type, falling back to
 * SlideShowView when that throws. The pane list is fixed for the object's life; only the active
 * pane changes, through ResolveActivePane, which raises ActivePaneChanged. HasSamePanes compares
 * two views' pane layouts by type and position.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Events;
using Dratanor.Logging;
using Dratanor.Office.Exceptions;

namespace Dratanor.PowerPoint.Augmentation
{
    internal abstract class View : IView
    {
        #region Fields

        /// <summary>
        /// Both arrays are built from the same panes in the constructor and never change
        /// afterwards: one is typed for internal pane checks, the other is exposed as IPane.
        /// </summary>
        readonly ImmutableArray<IPaneInternal> _panesInternal;
        readonly ImmutableArray<IPane> _panes;

        EventSource<IView, EventArgs> _activePaneChanged;
        /// <summary>
        /// The only mutable state, replaced only by ResolveActivePane. It is never null, since the
        /// constructor rejects null and ResolveActivePane assigns a listed pane or
        /// UndefinedPane.Instance.
        /// </summary>
        IPaneInternal _activePane;

        /// <summary>
        /// Reads the core window's panes and active pane once, resolves the panes in collection
        /// order and hands the result to GetView. featureGotoSlide reaches only the views that
        /// offer GotoSlide.
        /// </summary>
        internal static View Parse(Dratanor.PowerPoint.IDocumentWindow coreWindow, FeatureGotoSlide featureGotoSlide)
        {
            var paneCollection = coreWindow.Panes;
            var activePane = coreWindow.ActivePane;
            // Every core pane adds exactly one entry, so entry i matches core pane i; HasSamePanes
            // depends on that order.
            var builder = ImmutableArray.CreateBuilder<IPaneInternal>(paneCollection.Count);
            // Stays UndefinedPane when no core pane matches the active pane, so a view never gets
            // a null active pane.
            var resolvedActivePane = (IPaneInternal)UndefinedPane.Instance;
            foreach (Dratanor.PowerPoint.IPane pane in paneCollection)
            {
                IPaneInternal resolvedPane;

                try
                {
                    resolvedPane = ParsePane(pane,
                        activePane,
                        coreWindow);
                }
                catch
                {
                    // Any failure in ParsePane becomes the placeholder instead of aborting the
                    // whole parse. This includes its NotSupportedException for pane types such as
                    // ViewNormal or ViewPrintPreview.
                    resolvedPane = UndefinedPane.Instance;
                }

                builder.Add(resolvedPane);
                // Compares the core pane objects by reference, since == on interface types is
                // reference equality; the resolved wrapper in the list becomes active.
                if (pane == activePane)
                {
                    resolvedActivePane = resolvedPane;
                }
            }
            
            return GetView(
                coreWindow, 
                featureGotoSlide, 
                builder.ToImmutable(), 
                resolvedActivePane
                );
        }

        #endregion Fields

        #region Constructors

        protected View(
            ImmutableArray<IPaneInternal> panes,
            IPaneInternal activePane )
        {
            _panesInternal = panes;
            // Callers with no active pane pass UndefinedPane.Instance, as Parse does.
            _activePane = activePane ?? throw new ArgumentNullException(nameof(activePane));
            _panes = ImmutableArray<IPane>.CastUp(panes);
        }

        #endregion Constructors

        #region Internal Properties

        internal IPaneInternal ActivePaneInternal => _activePane;

        #endregion Internal Properties

        #region Public Properties

        public IPane ActivePane => _activePane;
        internal ImmutableArray<IPaneInternal> PanesInternal => _panesInternal;
        public ImmutableArray<IPane> Panes => _panes;

        #endregion Public Properties

        #region Public Events

        /// <summary>
        /// Raised only from ResolveActivePane, after _activePane has been replaced.
        /// </summary>
        public IEvent<IView, EventArgs> ActivePaneChanged => _activePaneChanged.Get();

        #endregion Public Events

        #region Private Methods

        /// <summary>
        /// Chooses the view class from the window's view type. Only for ViewNormal does the pane
        /// layout also decide.
        /// </summary>
        static View GetViewInternal(
            Dratanor.PowerPoint.IDocumentWindow coreWindow,
            FeatureGotoSlide featureGotoSlide,
            ImmutableArray<IPaneInternal> panes,
            IPaneInternal activePane)
        {
            var viewType = coreWindow.ViewType;
            switch (viewType)
            {
                case ViewType.ViewNormal:
                    // ViewNormal works by pane count and content. Three panes with no outline pane
                    // give NormalView, for example [Thumbnails, Slide, NotesPage]. Three panes
                    // including an outline pane give OutlineNormalView. Any other count, for
                    // example two, gives SlideMasterNormalView.
                    if(panes.Length == 3) {
                        if(!panes.Any(x => x is IOutlinePane))
                            return new NormalView(panes, activePane, featureGotoSlide);
                    }
                    
                    if(panes.Length == 3) {
                        return new OutlineNormalView(panes, activePane, featureGotoSlide);
                    }
                    
                    return new SlideMasterNormalView(panes, activePane);
                case ViewType.ViewSlideSorter:
                    return new SlideSorterView(panes, activePane, featureGotoSlide);
                case ViewType.ViewNotesPage:
                    return new NotesPageView(panes, activePane);
                case ViewType.ViewHandoutMaster:
                    return new HandoutMasterView(panes, activePane);
                case ViewType.ViewNotesMaster:
                    return new NotesMasterView(panes, activePane);
                case ViewType.ViewSlide:
                    return new SlideView(panes, activePane, featureGotoSlide);
                case ViewType.ViewSlideMaster:
                    return new SlideMasterView(panes, activePane);
                case ViewType.ViewOutline:
                    return new OutlineView(panes, activePane, featureGotoSlide);
                case ViewType.ViewTitleMaster:
                    return new TitleMasterView(panes, activePane);
                case ViewType.ViewPrintPreview:
                    return new PrintPreviewView(panes, activePane);
                case ViewType.ViewMasterThumbnails:
                    return new MasterThumbnailsView(panes, activePane );
                default:
                    // Unrecognized view types are logged and wrapped in UndefinedView with the
                    // same panes, so callers still get a View.
                    Logger.Log("Unknown view", "Viewtype was: " + viewType.ToString());
                    return new UndefinedView(panes, activePane);
            }
        }

        static View GetView(
            Dratanor.PowerPoint.IDocumentWindow coreWindow,
            FeatureGotoSlide featureGotoSlide,
            ImmutableArray<IPaneInternal> panes,
            IPaneInternal activePane
        )
        {
            try
            {
                return GetViewInternal(
                    coreWindow,
                    featureGotoSlide,
                    panes,
                    activePane
                );
            }
            catch
            {
                // Any exception from reading the view type or constructing a view is swallowed.
                // The caller then gets a SlideShowView holding the panes already parsed.
                return new SlideShowView(panes, activePane);
            }
        }

        void OnActivePaneChanged()
            => _activePaneChanged.Raise(this, EventArgs.Empty);

        /// <summary>
        /// Maps a core pane to a wrapper by the pane's own view type: a new wrapper for each
        /// supported type, the shared singleton for ViewUndefined.
        /// </summary>
        static IPaneInternal ParsePane(Dratanor.PowerPoint.IPane pane, Dratanor.PowerPoint.IPane activePane, Dratanor.PowerPoint.IDocumentWindow coreDocumentWindow)
        {
            var paneViewType = pane.ViewType;
            switch (paneViewType)
            {
                case ViewType.ViewUndefined:
                    return UndefinedPane.Instance;
                case ViewType.ViewSlideSorter:
                    return new SlideSorterPane();
                case ViewType.ViewNormal:
                    // View types not expected on a pane throw NotSupportedException; Parse catches
                    // it and substitutes UndefinedPane.
                    throw new NotSupportedException( $"{nameof( ViewType.ViewNormal )} was set as ViewType for a pane." );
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
                case ViewType.ViewTitleMaster:
                    throw new NotSupportedException( $"{nameof( ViewType.ViewTitleMaster )} was set as ViewType for a pane." );
                case ViewType.ViewPrintPreview:
                    throw new NotSupportedException( $"{nameof( ViewType.ViewPrintPreview )} was set as ViewType for a pane." );
                case ViewType.ViewMasterThumbnails:
                    return new MasterThumbnailsPane();
                case ViewType.ViewThumbnails:
                    return new ThumbnailsPane();
                default:
                    throw new NotSupportedException( $"Unknown {nameof(ViewType)} with type: " + paneViewType.ToString() );
            }
        }
        #endregion Private Methods

        #region Internal Methods

        /// <summary>
        /// Two views have the same panes when their lists have equal length and every position
        /// holds panes that IsSamePane matches. For the pane classes here that is a runtime type
        /// test, so order matters. Example: [Thumbnails, Slide] against another [Thumbnails, Slide]
        /// gives true; against [Slide, Thumbnails] it gives false.
        /// </summary>
        internal bool HasSamePanes( View other )
        {
            // The same instance short-circuits before the null and length checks.
            if ( this == other ) 
                return true;

            if ( other == null )
                return false;

            if ( other.PanesInternal.Length != PanesInternal.Length ) 
                return false;

            for ( int i = 0; i < PanesInternal.Length; ++i )
            {
                if ( !PanesInternal[ i ].IsSamePane( other.PanesInternal[ i ] ) ) 
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Re-reads the core window's active pane type. Only if it differs from the current active
        /// pane's type does it switch to the matching pane from the fixed list and raise
        /// ActivePaneChanged.
        /// </summary>
        internal void ResolveActivePane( Dratanor.PowerPoint.IDocumentWindow documentWindow )
        {
            ViewType viewType;

            try
            {
                viewType = documentWindow.ActivePane.ViewType;
            }
            catch ( MemberNotAvailableException )
            {
                // A missing active pane member is treated as ViewUndefined; other exceptions
                // propagate to the caller.
                viewType = ViewType.ViewUndefined;
            }

            // An unchanged type means no search and no event, even if the core window's active
            // pane object itself changed.
            if (_activePane.ViewType == viewType)
                return;

            var activePane = (IPaneInternal)UndefinedPane.Instance;
            // The search does not stop at the first hit, so when two panes share a type the last
            // one wins. With no match the active pane becomes UndefinedPane.Instance.
            foreach (var pane in _panesInternal)
            {
                if (pane.ViewType == viewType)
                {
                    activePane = pane;
                }
            }

            _activePane = activePane;
            // The field is set before the event fires, so handlers reading ActivePane see the new
            // pane.
            OnActivePaneChanged();
        }

        #endregion Internal Methods
    }
}
