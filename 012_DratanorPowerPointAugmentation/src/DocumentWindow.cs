using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office;
using Dratanor.Office.Augmentation.Services;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// The augmented document window: the view, selection, active slide, pane split and slide area
    /// last read from the host window, each raising its event when a synchronization finds it
    /// changed.
    /// </summary>
    internal sealed class DocumentWindow : IDocumentWindowInternal, IDisposable
    {
        private readonly PowerPoint.IDocumentWindow _coreDocumentWindow;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly FeatureGotoSlide _featureGotoSlide;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly Presentation _presentation;
        private readonly IWin32Api _win32Api;
        private EventSource<IDocumentWindow, DataEventArgs<ISlide>> _activeSlideChanged;
        private EventSource<IDocumentWindow, EventArgs> _closed;
        private EventSource<IDocumentWindow, EventArgs> _paneSplitChanged;
        private EventSource<IDocumentWindow, DataEventArgs<ISelection>> _selectionChanged;
        private EventSource<IDocumentWindow, EventArgs> _transformChanged;
        private EventSource<IDocumentWindow, EventArgs> _viewChanged;
        private ISlideInternal _activeSlide;
        private ApplicationWindow _applicationWindow;
        private PaneSplit _paneSplit;
        private ISelection _selection = NoneSelection.Instance;
        private ViewTransform _transform = ViewTransform.Default;
        private View _view;

        internal DocumentWindow(Presentation presentation, PowerPoint.IDocumentWindow coreDocumentWindow,
                                IDispatcherGuard dispatcherGuard, IWin32Api win32Api)
        {
            _presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            _coreDocumentWindow = coreDocumentWindow ?? throw new ArgumentNullException(nameof(coreDocumentWindow));
            _dispatcherGuard = dispatcherGuard;
            _win32Api = win32Api;
            _featureGotoSlide = new FeatureGotoSlide(coreDocumentWindow, this);
            // The host window handle does not change while the window lives.
            Handle = (IntPtr)coreDocumentWindow.HWND;
            _view = Augmentation.View.Parse(coreDocumentWindow, _featureGotoSlide);
            _paneSplit = ReadPaneSplit();
        }

        #region Properties

        ISlide IDocumentWindow.ActiveSlide => _activeSlide;

        ISlideInternal IDocumentWindowInternal.ActiveSlide => _activeSlide;

        IPresentation IDocumentWindow.Presentation => _presentation;

        IPresentationInternal IDocumentWindowInternal.Presentation => _presentation;

        public IView ActiveView => _view;

        public IApplicationWindow ApplicationWindow => _applicationWindow;

        internal PowerPoint.IDocumentWindow CoreDocumentWindow => _coreDocumentWindow;

        public IntPtr Handle { get; }

        public PaneSplit PaneSplit => _paneSplit;

        internal Presentation Presentation => _presentation;

        public ISelection Selection => _selection;

        public ViewTransform Transform => _transform;

        public IView View => _view;

        /// <summary>
        /// The window that shows the slides, panes and all; the add-in lays its overlay over it.
        /// </summary>
        public IntPtr WorkspaceHandle => Handle;

        public IEvent<IDocumentWindow, DataEventArgs<ISlide>> ActiveSlideChanged => _activeSlideChanged.Get();

        public IEvent<IDocumentWindow, EventArgs> Closed => _closed.Get();

        public IEvent<IDocumentWindow, EventArgs> PaneSplitChanged => _paneSplitChanged.Get();

        public IEvent<IDocumentWindow, DataEventArgs<ISelection>> SelectionChanged => _selectionChanged.Get();

        public IEvent<IDocumentWindow, EventArgs> TransformChanged => _transformChanged.Get();

        public IEvent<IDocumentWindow, EventArgs> ViewChanged => _viewChanged.Get();

        #endregion

        #region Methods

        /// <summary>
        /// The slide a selection lies on; a selection of several slides has the first, and the
        /// other kinds have none.
        /// </summary>
        private static ISlideInternal GetSlide(ISelection selection)
        {
            switch (selection)
            {
                case SingleSlideSelection single:
                    return single.Slide;
                case MultipleSlidesSelection multiple when multiple.Slides.Length > 0:
                    return multiple.Slides[0];
                default:
                    return null;
            }
        }

        /// <summary>
        /// The host gives the split positions in percent.
        /// </summary>
        private PaneSplit ReadPaneSplit() =>
            new PaneSplit(_coreDocumentWindow.SplitHorizontal / 100.0, _coreDocumentWindow.SplitVertical / 100.0);

        /// <summary>
        /// The slide's origin in screen pixels and the pixels a point takes at the current zoom.
        /// </summary>
        private ViewTransform ReadTransform()
        {
            var width = _presentation.PageSetup.SlideWidth;
            double originX = _coreDocumentWindow.PointsToScreenPixelsX(0);
            double originY = _coreDocumentWindow.PointsToScreenPixelsY(0);
            var scale = width > 0 ? (_coreDocumentWindow.PointsToScreenPixelsX(width) - originX) / width : 1;
            return new ViewTransform(originX, originY, scale);
        }

        private void SetSelection(ISelection selection, ISelectionMessage message)
        {
            // The last slide of the presentation was deleted: the slides are brought in step, so
            // the deleted slide leaves the collection.
            if (message is LastSlideDeletedSelectionMessage)
                _presentation.Slides.Synchronize();

            _selection = selection;
            SetActiveSlide(GetSlide(selection) ?? (message == null ? _activeSlide : null));
            _activeSlide?.OnEventSelectionChanged(selection);
            _selectionChanged.Raise(this, new DataEventArgs<ISelection>(selection));
        }

        private void SetActiveSlide(ISlideInternal slide)
        {
            if (ReferenceEquals(slide, _activeSlide))
                return;
            _activeSlide = slide;
            _activeSlideChanged.Raise(this, new DataEventArgs<ISlide>(slide));
        }

        public void Deselect(IObject shape)
        {
            var remaining = _selection.GetSelectedObjects().Remove(shape);
            if (remaining.IsEmpty)
                Unselect();
            else
                Select(remaining.ToArray());
        }

        /// <summary>
        /// Raises Closed once; the window is of no use afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true))
                return;
            _closed.Raise(this, EventArgs.Empty);
        }

        public void EnsureSlidePaneIsActive()
        {
            if (_coreDocumentWindow.ActivePane.ViewType == ViewType.ViewSlide)
                return;
            foreach (PowerPoint.IPane pane in _coreDocumentWindow.Panes)
            {
                if (pane.ViewType != ViewType.ViewSlide)
                    continue;
                pane.Activate();
                _view.ResolveActivePane(_coreDocumentWindow);
                return;
            }
        }

        /// <summary>
        /// The host changed the window's selection: it is read again and the active slide follows
        /// it.
        /// </summary>
        internal void OnEventSelectionChanged(PowerPoint.ISelection coreSelection)
        {
            var (selection, message) = Augmentation.Selection.Process(_presentation, _view, coreSelection);
            SetSelection(selection, message);
        }

        internal void RemoveApplicationWindow(ApplicationWindow applicationWindow)
        {
            if (ReferenceEquals(_applicationWindow, applicationWindow))
                _applicationWindow = null;
        }

        /// <summary>
        /// Selects the shapes of the active slide that are given; the host then tells the new
        /// selection.
        /// </summary>
        public void Select(IObject[] shapes)
        {
            if (_activeSlide == null)
                throw new InvalidOperationException("There is no active slide to select shapes on");
            using (var range = _activeSlide.Shapes.Range(shapes.ToImmutableArray()))
                range.Select();
            OnEventSelectionChanged(_coreDocumentWindow.Selection);
        }

        internal void SetApplicationWindow(ApplicationWindow applicationWindow)
        {
            _applicationWindow = applicationWindow;
        }

        /// <summary>
        /// The slide area moved, zoomed or was split anew: the transform, split and slide size are
        /// read again.
        /// </summary>
        internal void SyncSlideArea()
        {
            ((PageSetup)_presentation.PageSetup).Synchronize();
            var transform = ReadTransform();
            if (!transform.IsCloseTo(_transform))
            {
                _transform = transform;
                _transformChanged.Raise(this, EventArgs.Empty);
            }

            var paneSplit = ReadPaneSplit();
            if (!paneSplit.IsCloseTo(_paneSplit))
            {
                _paneSplit = paneSplit;
                _paneSplitChanged.Raise(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// One step of the periodic synchronization: the view (a new layout of panes makes a new
        /// view), the selection when the host holds other shapes than the one last read, and the
        /// slide area.
        /// </summary>
        public void Synchronize()
        {
            var view = Augmentation.View.Parse(_coreDocumentWindow, _featureGotoSlide);
            if (view.HasSamePanes(_view))
            {
                _view.ResolveActivePane(_coreDocumentWindow);
            }
            else
            {
                _view = view;
                _viewChanged.Raise(this, EventArgs.Empty);
            }

            var coreSelection = _coreDocumentWindow.Selection;
            if (_activeSlide == null || Augmentation.Selection.IsOutOfSync(_selection, coreSelection))
                OnEventSelectionChanged(coreSelection);

            SyncSlideArea();
        }

        /// <summary>
        /// Reads the selection again, so the active slide is the one the window now shows.
        /// </summary>
        internal void SynchronizeCheckActiveSlide() => OnEventSelectionChanged(_coreDocumentWindow.Selection);

        public void Unselect()
        {
            _coreDocumentWindow.Selection.Unselect();
            OnEventSelectionChanged(_coreDocumentWindow.Selection);
        }

        public override string ToString() => $"DocumentWindow [{Handle}]";

        #endregion
    }
}
