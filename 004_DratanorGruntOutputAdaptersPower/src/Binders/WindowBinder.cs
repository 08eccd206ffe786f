/*
 * Ties one window and its document window to the page binder of the slide currently shown, keeping
 * the slide interface source filled with that slide's native shapes and page objects.
 * SetActiveSlide is the central path. It runs at construction and whenever the active slide or
 * view changes, tearing down the previous slide's subscriptions and interface state before it
 * resolves and wires the new page binder. The window's active page key follows the active binder,
 * including page changes raised by that binder. Leaving a slide pane pushes an empty page
 * selection, and focus requests bring the document window to the foreground.
 */
using Dratanor.ManagedWin32;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Selection;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using System;
using System.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Office.Exceptions;
using Dratanor.PowerPoint.Augmentation.EventArguments;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public sealed class WindowBinder : IWindowBinder, IDisposable
    {
        private readonly IBinderResolver _binderResolver;
        private readonly IDocumentWindow _documentWindow;
        private readonly NativeSelectionHandler _nativeSelectionHandler;
        private readonly IOverlayUserInterface _overlayUserInterface;
        private readonly IProjectBinder _projectBinder;
        private readonly ISlideInterfaceSource _slideInterfaceSource;
        private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;
        private readonly IWindow _window;
        /// <summary>
        /// Page binder for the slide now shown. It is null when there is no slide, no slide pane or
        /// a failed resolve, and ActiveItem wraps it as a Maybe.
        /// </summary>
        private IPageBinder _activeItem;
        /// <summary>
        /// Groups the four shape and page-object subscriptions on the active slide, so switching
        /// slides drops them all with one Dispose.
        /// </summary>
        private IEventSubscriptionToken _activeItemSubscriptionToken;
        private EventListener _listener;
        /// <summary>
        /// The view whose ActivePaneChanged is subscribed. DocumentWindowOnViewChanged replaces it
        /// and moves that subscription along.
        /// </summary>
        private IView _view;

        public WindowBinder(IWindow window, IUIHandler uiHandler, IProjectBinder projectBinder,
            IDocumentWindow documentWindow, IRibbonButtonManager ribbonButtonManager,
            ITopLevelExceptionHandler topLevelExceptionHandler, ISlideInterfaceModel slideInterfaceModel,
            IStatefulCommandHandlerContainer commands, IOverlayUserInterface overlayUserInterface,
            IResultInspector resultInspector)
        {
            _window = window;
            _projectBinder = projectBinder;
            _binderResolver = _projectBinder.BinderResolver;
            _documentWindow = documentWindow;
            RibbonButtonManager = ribbonButtonManager;
            _topLevelExceptionHandler = topLevelExceptionHandler;
            Commands = commands;
            _overlayUserInterface = overlayUserInterface;
            UIHandler = uiHandler;

            // The cast requires the supplied model to also implement ISlideInterfaceSource;
            // otherwise construction throws InvalidCastException.
            _slideInterfaceSource = (ISlideInterfaceSource) slideInterfaceModel;
            _view = documentWindow.ActiveView;

            // Created before Initialize so that selection handling exists when the first slide is
            // activated.
            _nativeSelectionHandler = new NativeSelectionHandler(this, _documentWindow, _window.SelectionPipeline, resultInspector);

            // This runs before the event subscriptions below. An exception from resolving the
            // first page binder therefore propagates out of the constructor instead of reaching
            // the top-level handler.
            Initialize();
            
            // The lambda unwraps the slide from the payload. Errors on this path are caught in
            // DocumentWindowOnActiveSlideChanged and reported there.
            _listener.SubscribeWeak<IDocumentWindow, DataEventArgs<ISlide>>(documentWindow.ActiveSlideChanged,
                (_, data) => DocumentWindowOnActiveSlideChanged(data.Value));
            _listener.SubscribeWeak(_view.ActivePaneChanged, ViewOnActivePaneChanged);
            _listener.SubscribeWeak(documentWindow.ViewChanged, DocumentWindowOnViewChanged);
            _listener.SubscribeWeak(Window.FocusRequested, WindowOnFocusRequested);
            
        }

        public Maybe<IPageBinder> ActiveItem => _activeItem != null ?
            new Maybe<IPageBinder>(_activeItem) :
            Maybe<IPageBinder>.Empty;

        public IStatefulCommandHandlerContainer Commands { get; }

        public IDocumentWindow DocumentWindow => _documentWindow;

        public IRibbonButtonManager RibbonButtonManager { get; }

        public IUIHandler UIHandler { get; }

        public IWindow Window => _window;

        #region Events wire ups:

        private void ActiveItemOnPageChanged(IPageBinder sender, EventArgs args)
        {
            // The null-conditional operators pass a null key instead of throwing when there is no
            // active binder or it has no page.
            _window.SetActivePage(_activeItem?.Page?.Key);
        }

        private void ActiveSlideOnShapeInserted(IObjectCollection sender, ShapeEventArgs args)
        {
            _slideInterfaceSource.AddNativeShape(args.Shape);
        }

        private void ActiveSlideOnShapeRemoved(IObjectCollection sender, ShapeEventArgs args)
        {
            _slideInterfaceSource.RemoveNativeShape(args.Shape);
        }

        /// <summary>
        /// Seeds the interface source with what already exists: page settings first, then each
        /// native shape on the slide, then each page object binder.
        /// </summary>
        private void AddInitialInterfaceState(IPageBinder activePageBinder)
        {
            var slide = activePageBinder.Slide;

            _slideInterfaceSource.SetPageSettings(activePageBinder.Page.Settings);

            foreach (var shape in slide.Shapes)
                _slideInterfaceSource.AddNativeShape(shape);

            foreach (var pageObjectBinder in activePageBinder.PageObjectBinders)
                _slideInterfaceSource.AddPageObject(pageObjectBinder);
        }

        /// <summary>
        /// Insertions and removals on the slide's shapes and on the binder's page objects are
        /// mirrored into the interface source while this binder stays active.
        /// </summary>
        private void AddListener(IPageBinder activePageBinder)
        {
            var compositeSubToken = new CompositeEventSubscriptionToken();

            compositeSubToken.Add(_listener.SubscribeWeak(activePageBinder.Slide.Shapes.Inserted,
                ActiveSlideOnShapeInserted));
            compositeSubToken.Add(_listener.SubscribeWeak(activePageBinder.Slide.Shapes.Removed,
                ActiveSlideOnShapeRemoved));

            compositeSubToken.Add(_listener.SubscribeWeak(activePageBinder.PageObjectBinders.Inserted,
                PageBinderOnPageObjectBinderInserted));
            compositeSubToken.Add(_listener.SubscribeWeak(activePageBinder.PageObjectBinders.Removed,
                PageBinderOnPageObjectBinderRemoved));

            _activeItemSubscriptionToken = compositeSubToken;
        }

        private void DocumentWindowOnActiveSlideChanged(ISlide slide)
        {
            try
            {
                SetActiveSlide(slide);
            }
            catch (Exception ex)
            {
                _topLevelExceptionHandler.HandleException(ex);
            }
        }

        private void DocumentWindowOnViewChanged(IDocumentWindow sender, EventArgs args)
        {
            // The old view's handler must be removed before _view is overwritten, because no other
            // reference to the old view is kept.
            _listener.Unsubscribe(_view.ActivePaneChanged, ViewOnActivePaneChanged);

            _view = _documentWindow.ActiveView;

            _listener.SubscribeWeak(_view.ActivePaneChanged, ViewOnActivePaneChanged);

            var slide = _documentWindow.ActiveSlide;

            // This handler has no try/catch, so a failure to resolve the page binder is not sent
            // to the top-level handler from here.
            SetActiveSlide(slide);
        }

        private void Initialize()
        {
            var slide = _documentWindow.ActiveSlide;
            SetActiveSlide(slide);
        }

        private void InitializeWindowInterface(IPageBinder pageBinder)
        {
            AddListener(pageBinder);
            AddInitialInterfaceState(pageBinder);
        }

        private void PageBinderOnPageObjectBinderInserted(IBinderCollection<IPageObjectBinder> sender,
            DataEventArgs<IPageObjectBinder> args)
        {
            _slideInterfaceSource.AddPageObject(args.Value);
        }

        private void PageBinderOnPageObjectBinderRemoved(IBinderCollection<IPageObjectBinder> sender,
            DataEventArgs<IPageObjectBinder> args)
        {
            _slideInterfaceSource.RemovePageObject(args.Value);
        }

        private void RemoveActiveListeners()
        {
            // The field is cleared before disposal, so a second call finds null and does nothing.
            var token = _activeItemSubscriptionToken;
            _activeItemSubscriptionToken = null;

            token?.Dispose();
        }

        private void SetActiveSlide(ISlide slide)
        {
            // Shapes are synchronised only for a non-null slide. MemberNotAvailableException is
            // swallowed so activation still continues to the reset below.
            if (slide != null)
            {
                try
                {
                    slide.SynchronizeShapes();
                }
                catch (MemberNotAvailableException)
                {
                }
            }

            // Old interface state is cleared unconditionally, so the source is empty even when no
            // new binder is found.
            _slideInterfaceSource.Reset();

            RemoveActiveListeners();
            // PageChanged is not part of the composite token, so it is unsubscribed separately
            // while _activeItem still refers to the old binder.
            if (_activeItem != null)
                _listener.Unsubscribe(_activeItem.PageChanged, ActiveItemOnPageChanged);

            // With no slide, or a view whose panes contain no ISlidePane, no binder is resolved
            // and the window is left with a null active page.
            if (slide == null || !_view.Panes.OfType<ISlidePane>().Any())
            {
                _activeItem = null;
                _window.SetActivePage(null);
                return;
            }

            IPageBinder pageBinder;
            try
            {
                pageBinder = _binderResolver.ResolvePageBinder(slide);
            }
            catch
            {
                // On a failed resolve the window is left with no active page, and then the
                // exception is rethrown to the caller.
                _activeItem = null;
                _window.SetActivePage(null);
                throw;
            }

            // The page key is set first, then the binder is stored and its PageChanged is
            // subscribed, and the interface source is filled last.
            _window.SetActivePage(pageBinder.Page.Key);
            _activeItem = pageBinder;
            _listener.SubscribeWeak(_activeItem.PageChanged, ActiveItemOnPageChanged);

            InitializeWindowInterface(pageBinder);
        }

        private void ViewOnActivePaneChanged(IView sender, EventArgs args)
        {
            // Any active pane that is not a slide pane clears the selection by pushing an empty
            // page selection.
            if (_view.ActivePane is ISlidePane)
                return;
            _window.SelectionPipeline.Push(PageSelection.Empty);
        }

        private void WindowOnFocusRequested(Window sender, EventArgs args)
        {
            try
            {
                // Failures from the native call go to the top-level handler instead of back to the
                // event source.
                Win32.SetForegroundWindow(_documentWindow.Handle);
            }
            catch (Exception ex)
            {
                _topLevelExceptionHandler.HandleException(ex);
            }
        }

        #endregion

        #region Commands:

        public void Dispose()
        {
            // Releases the native selection handler that this binder created in its constructor.
            _nativeSelectionHandler.Dispose();
        }

        public void LoadUserInterface()
        {
            // Loading the overlay interface is a separate step that callers invoke after
            // construction.
            _overlayUserInterface.Load();
        }

        #endregion
    }
}
