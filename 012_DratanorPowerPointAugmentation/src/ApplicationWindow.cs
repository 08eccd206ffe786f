/*
 * Tracks one top-level PowerPoint window by its handle and the document window currently shown in
 * it, turning certain mouse and window messages into deferred synchronization of that document
 * window. Global mouse messages are tested against window bounds, while Win32 DESTROY and SETFOCUS
 * messages are filtered to this handle. After a scrollbar drag, a wheel turn, focus, or a release
 * in certain regions, it posts SyncSlideArea or SyncHistory on the dispatcher and ignores any
 * exception they throw. SetDocumentWindow swaps the attached document window, follows its Closed
 * event and raises DocumentWindowChanged; Dispose ends all subscriptions.
 */
using System;
using System.Drawing;
using System.Reactive.Linq;
using System.Threading;
using System.Windows.Threading;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Events.EventArguments;
using Dratanor.ManagedWin32;
using Dratanor.Office;
using Dratanor.Office.Augmentation.Services;

namespace Dratanor.PowerPoint.Augmentation
{
    using Point = System.Drawing.Point;

    internal class ApplicationWindow : IApplicationWindowInternal, IDisposable
    {
        #region Fields

        /// <summary>
        /// Distance, in the units of the window bounds, above the upper pane's split line within
        /// which a left-button press counts as a scrollbar drag; see OnMouseDown.
        /// </summary>
        private const double DOCUMENTWINDOW_BOTTOM_DRAGAREA = 42;
        /// <summary>
        /// Width from the workspace's right edge within which a press also counts as a scrollbar
        /// drag.
        /// </summary>
        private const int DOCUMENTWINDOW_SIDE_DRAGAREA = 34;
        /// <summary>
        /// The FILE_AREA values bound a region at the application window's top-left and the
        /// HELP_PANE values one at its bottom-right; see OnMouseUp.
        /// </summary>
        private const int FILE_AREA_X_INTERVAL = 1000;
        private const int FILE_AREA_Y_INTERVAL = 48;
        private const int HELP_PANE_X_INTERVAL = 1000;
        private const int HELP_PANE_Y_INTERVAL = 48;

        private readonly IDisposable _destroyedToken;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly IDisposable _gotFocusToken;
        private readonly IDisposable _mouseSubscription;
        private readonly IWin32Api _win32Api;
        private EventSource<IApplicationWindow, EventArgs> _closed;
        private EventSource<IApplicationWindow, DataEventArgs<IDocumentWindow>> _documentWindowChanged;
        private DocumentWindow _documentWindow;
        /// <summary>
        /// Set by OnMouseDown and cleared by OnMouseUp, which then schedules a slide-area sync.
        /// </summary>
        private bool _draggingScrollBar;
        private EventListener _listener;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        #endregion

        #region Constructors

        /// <summary>
        /// Subscriptions start here and last until Dispose; mouse events are not filtered by
        /// handle, only the window events are.
        /// </summary>
        public ApplicationWindow(IntPtr handle,
                                 IDispatcherGuard dispatcherGuard, IWin32Api win32Api)
        {
            Handle = handle;
            _dispatcherGuard = dispatcherGuard;
            _win32Api = win32Api;
            _mouseSubscription = _win32Api.MouseEvents.Subscribe(OnMouseEvent);
            _destroyedToken = _win32Api.WindowEvents
                                       .Where(x => x.Hwnd == handle && x.Message == Win32.WM.DESTROY)
                                       .Subscribe(_ => WindowOnDestroyed());
            _gotFocusToken = _win32Api.WindowEvents
                                      .Where(x => x.Hwnd == handle && x.Message == Win32.WM.SETFOCUS)
                                      .Subscribe(_ => WindowOnGotFocus());
        }
        #endregion

        #region Properties

        IDocumentWindow IApplicationWindow.DocumentWindow => _documentWindow;

        IDocumentWindowInternal IApplicationWindowInternal.DocumentWindow => _documentWindow;

        internal DocumentWindow DocumentWindow => _documentWindow;

        public IntPtr Handle { get; }

        public IEvent<IApplicationWindow, EventArgs> Closed => _closed.Get();

        public IEvent<IApplicationWindow, DataEventArgs<IDocumentWindow>> DocumentWindowChanged =>
            _documentWindowChanged.Get();

        #endregion

        #region Methods

        private void CloseCore()
        {
            _closed.Raise(this, EventArgs.Empty);
        }

        private void OnDocumentWindowChanged(IDocumentWindow newDocumentWindow)
        {
            _documentWindowChanged.Raise(this, new DataEventArgs<IDocumentWindow>(newDocumentWindow));
        }

        private void OnDocumentWindowClosed(IDocumentWindow sender, EventArgs args)
        {
            SetDocumentWindow(null);
        }

        private void OnMouseDown(Point position)
        {
            // Local copy so that both checks and the bounds lookup use the same window even if
            // SetDocumentWindow swaps the field meanwhile.
            var eobWindow = _documentWindow;
            if (eobWindow == null)
                return;
            var window = _win32Api.GetWindowBounds(eobWindow.WorkspaceHandle);
            if (!window.Contains(position))
                return;
            var clientPosision = new Point(position.X - window.Left,
                                           position.Y - window.Top);
            // Measured from the split line, not the bottom edge: a height of 600 and Vertical 0.75
            // put the line at 450, so a press at client Y 420 gives 30, within 42; any press below
            // the line gives a negative value and also counts.
            var distanceFromBottom   = window.Height * eobWindow.PaneSplit.Vertical - clientPosision.Y;
            // A width of 800 and client X 770 give 30, which is within 34.
            var distanceFromVerticalScrollbar = window.Width - clientPosision.X;
            if (distanceFromBottom <= DOCUMENTWINDOW_BOTTOM_DRAGAREA)
                _draggingScrollBar = true;
            if (distanceFromVerticalScrollbar <= DOCUMENTWINDOW_SIDE_DRAGAREA)
                _draggingScrollBar = true;
        }

        private void OnMouseEvent(IMouseEvent mouseEvent)
        {
            switch (mouseEvent.Message) {
                case Win32.WM.LBUTTONDOWN:
                    OnMouseDown(new Point(mouseEvent.X, mouseEvent.Y));
                    break;
                case Win32.WM.LBUTTONUP:
                    OnMouseUp(new Point(mouseEvent.X, mouseEvent.Y));
                    break;
                case Win32.WM.MOUSEWHEEL:
                    OnMouseWheel(new Point(mouseEvent.X, mouseEvent.Y));
                    break;
            }
        }

        private void OnMouseUp(Point position)
        {
            var eobDocumentWindow = _documentWindow;
            if (eobDocumentWindow == null)
                return;
            // Checked before the bounds test, so releasing a drag anywhere still schedules the
            // sync.
            if (_draggingScrollBar) {
                _draggingScrollBar = false;
                // We need to have this is in a second message, because without the zoom fraction is not yet udpated. 
                _dispatcherGuard.BeginInvoke(() => {
                                                 try {
                                                     eobDocumentWindow.SyncSlideArea();
                                                 } catch {}
                                             }, DispatcherPriority.Render);
            }

            // Bounds of the application window itself, unlike OnMouseDown, which uses the document
            // window's workspace.
            var applicationWindow = _win32Api.GetWindowBounds(Handle);

            if (!applicationWindow.Contains(position))
                return;
            var clientPosision = new Point(position.X - applicationWindow.Left,
                                           position.Y - applicationWindow.Top);

            // With bounds at Left 100 and Top 50, a release at (300, 80) becomes client (200, 30),
            // inside the top-left region, so the presentation history is synced at Input priority.
            if (clientPosision.X < FILE_AREA_X_INTERVAL && clientPosision.Y < FILE_AREA_Y_INTERVAL) {
                _dispatcherGuard.BeginInvoke(() => {
                                                 try {
                                                     eobDocumentWindow.Presentation.SyncHistory();
                                                 } catch {}
                                             }, DispatcherPriority.Input);
            }

            // Independent of the test above: in a 1600 by 900 window, client (1000, 870) leaves
            // 600 and 30, both under the limits, so the slide area is synced.
            if (applicationWindow.Width - clientPosision.X < HELP_PANE_X_INTERVAL &&
                applicationWindow.Height - clientPosision.Y < HELP_PANE_Y_INTERVAL) {
                // We need to have this is in a second message, because without the zoom fraction is not yet udpated. 
                _dispatcherGuard.BeginInvoke(() => {
                                                 try {
                                                     eobDocumentWindow.SyncSlideArea();
                                                 } catch {}
                                             }, DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// No bounds test: every wheel message reaching this window while a document window is
        /// attached schedules a sync.
        /// </summary>
        private void OnMouseWheel(Point position)
        {
            var eobDocumentWindow = _documentWindow;
            if (eobDocumentWindow == null)
                return;
            // We need to have this is in a second message, because without the zoom fraction is not yet udpated. 
            _dispatcherGuard.BeginInvoke(() => {
                                             try {
                                                 eobDocumentWindow.SyncSlideArea();
                                             } catch {}
                                         }, DispatcherPriority.Render);
        }

        private void WindowOnDestroyed()
        {
            // Triggered only by DESTROY for this handle; the subscriptions themselves stay until
            // Dispose.
            CloseCore();
        }

        private void WindowOnGotFocus()
        {
            var eobDocumentWindow = _documentWindow;
            if (eobDocumentWindow == null)
                return;
            // We need to have this is in a second message, because without the zoom fraction is not yet udpated. 
            _dispatcherGuard.BeginInvoke(() => {
                                             try {
                                                 eobDocumentWindow.SyncSlideArea();
                                             } catch {}
                                         }, DispatcherPriority.Render);
        }

        public void Activate()
        {
            _win32Api.ActivateWindow(Handle);
        }

        /// <summary>
        /// Guarded by _isDisposed so that repeat calls return early; the attached document window
        /// is disposed along with the three subscriptions, and Closed is not raised.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true))
                return;
            _documentWindow?.Dispose();
            _destroyedToken.Dispose();
            _gotFocusToken.Dispose();
            _mouseSubscription.Dispose();
        }

        /// <summary>
        /// Interlocked.Exchange returns the previous window so its Closed handler can be removed; a
        /// non-null new window gets a weak handler that detaches it again on close, and
        /// DocumentWindowChanged is raised on every call, including with null.
        /// </summary>
        internal void SetDocumentWindow(DocumentWindow augmentedDocumentWindow)
        {
            var previousDocumentWindow = Interlocked.Exchange(ref _documentWindow, augmentedDocumentWindow);
            if (previousDocumentWindow != null)
                _listener.Unsubscribe<IDocumentWindow, EventArgs>(previousDocumentWindow.Closed,
                                                                   OnDocumentWindowClosed);
            if (_documentWindow != null)
                _listener.SubscribeWeak<IDocumentWindow, EventArgs>(_documentWindow.Closed,
                                                                     OnDocumentWindowClosed);
            OnDocumentWindowChanged(augmentedDocumentWindow);
        }

        public override string ToString()
        {
            return $"{nameof(ApplicationWindow)}: Handle:{Handle} DocumentWindow: {DocumentWindow}";
        }
        #endregion
    }
}
