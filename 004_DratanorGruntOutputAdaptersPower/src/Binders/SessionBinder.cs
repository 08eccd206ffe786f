/*
 * Keeps a session's window binders in step with its presentation's windows. The constructor builds
 * the shared helpers once: location resolver, native finder over the project binder, slide name
 * service and history link. It then creates a binder for every window already open and subscribes
 * to the window collection's Inserted and Removed events, so later windows are added and closed
 * ones removed. Dispose unsubscribes, disposes the window binders and then disposes the project
 * binder, which this class therefore owns.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Events;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// Binds one session to its presentation: it owns the project binder and keeps one window
    /// binder for each document window of the presentation, as windows open and close. Its history
    /// link joins the presentation's undo and redo to the session's history for as long as it lives.
    /// </summary>
    public sealed class SessionBinder : ISessionBinder
    {
        private readonly IWindowBinderFactory _windowBinderFactory;
        private readonly Oak.Core.Storage.IProjectLocationResolver _projectLocationResolver;
        private readonly INativeFinder _nativeFinder;
        private readonly Oak.Core.DocumentModel.IPageNameService _pageNameService;
        private readonly ProjectHistoryLink _historyLink;
        private ImmutableList<IWindowBinder> _windowBinders = ImmutableList<IWindowBinder>.Empty;
        private EventSource<ISessionBinder, DataEventArgs<IWindowBinder>> _windowBinderAdded;
        private EventSource<ISessionBinder, DataEventArgs<IWindowBinder>> _windowBinderRemoved;
        private EventListener _listener;

        public SessionBinder(ISession session, IProjectBinder projectBinder, IWindowBinderFactory windowBinderFactory,
                             IProjectLocationResolverFactory projectLocationResolverFactory)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            ProjectBinder = projectBinder ?? throw new ArgumentNullException(nameof(projectBinder));
            _windowBinderFactory = windowBinderFactory ?? throw new ArgumentNullException(nameof(windowBinderFactory));
            _projectLocationResolver = projectLocationResolverFactory.Create(projectBinder.Presentation);
            _nativeFinder = new ProjectBinderNativeFinder(projectBinder);
            _pageNameService = new SlideNameService(_nativeFinder);
            _historyLink = new ProjectHistoryLink(session.History, projectBinder.Presentation);

            var windows = projectBinder.Presentation.Windows;
            // Windows already open are bound here; windows opened later arrive through
            // OnWindowInserted.
            foreach (var documentWindow in windows)
            {
                AddWindow(documentWindow);
            }

            // Subscribed only after the loop above, so the existing windows are not bound a second
            // time by the handler.
            _listener.SubscribeWeak<IDocumentWindowCollection, DataEventArgs<IDocumentWindow>>(windows.Inserted, OnWindowInserted);
            _listener.SubscribeWeak<IDocumentWindowCollection, DataEventArgs<IDocumentWindow>>(windows.Removed, OnWindowRemoved);
        }

        public IProjectBinder ProjectBinder { get; }

        public ISession Session { get; }

        public IEnumerable<IWindowBinder> WindowBinders => _windowBinders;

        public IEvent<ISessionBinder, DataEventArgs<IWindowBinder>> WindowBinderAdded => _windowBinderAdded.Get();

        public IEvent<ISessionBinder, DataEventArgs<IWindowBinder>> WindowBinderRemoved => _windowBinderRemoved.Get();

        /// <summary>
        /// Matches by Equals on the wrapped window and returns null when no binder holds it, as for
        /// a window that was never bound.
        /// </summary>
        public IWindowBinder? FindWindow(IDocumentWindow documentWindow) =>
            _windowBinders.FirstOrDefault(x => Equals(x.DocumentWindow, documentWindow));

        /// <summary>
        /// Matches by native window handle for lookups that start from a window handle, and returns
        /// the first match or null.
        /// </summary>
        public IWindowBinder? FindWindow(IntPtr hwnd) =>
            _windowBinders.FirstOrDefault(x => x.DocumentWindow.Handle == hwnd);

        public void Dispose()
        {
            var windows = ProjectBinder.Presentation.Windows;
            // The handlers are removed first, so no window event arrives while the binders are
            // being torn down.
            _listener.Unsubscribe<IDocumentWindowCollection, DataEventArgs<IDocumentWindow>>(windows.Inserted, OnWindowInserted);
            _listener.Unsubscribe<IDocumentWindowCollection, DataEventArgs<IDocumentWindow>>(windows.Removed, OnWindowRemoved);

            // Window binders go before the project binder they draw on.
            foreach (var windowBinder in _windowBinders)
            {
                windowBinder.Dispose();
            }

            // Cleared so that FindWindow and WindowBinders hand out no disposed binders after
            // Dispose.
            _windowBinders = ImmutableList<IWindowBinder>.Empty;
            ProjectBinder.Dispose();
        }

        private void AddWindow(IDocumentWindow documentWindow)
        {
            // Every window binder receives the same resolver, finder and name service built in the
            // constructor.
            var windowBinder = _windowBinderFactory.Create(Session, ProjectBinder, documentWindow, _projectLocationResolver, _nativeFinder, _pageNameService);
            _windowBinders = _windowBinders.Add(windowBinder);
            // Raised after the binder is in the list, so handlers can already find it through
            // FindWindow or WindowBinders.
            _windowBinderAdded.Raise(this, new DataEventArgs<IWindowBinder>(windowBinder));
        }

        private void OnWindowInserted(IDocumentWindowCollection sender, DataEventArgs<IDocumentWindow> args)
        {
            AddWindow(args.Value);
        }

        private void OnWindowRemoved(IDocumentWindowCollection sender, DataEventArgs<IDocumentWindow> args)
        {
            var windowBinder = FindWindow(args.Value);
            // A window that was never bound, or was already removed, is ignored.
            if (windowBinder == null)
            {
                return;
            }

            // The binder leaves the list and is announced before it is disposed, so listeners
            // still see it whole.
            _windowBinders = _windowBinders.Remove(windowBinder);
            _windowBinderRemoved.Raise(this, new DataEventArgs<IWindowBinder>(windowBinder));
            windowBinder.Dispose();
        }
    }
}
