/*
 * Keeps track of the PowerPoint document window that is active and finds its window binder. UI
 * operations are run against that binder's UI handler and command container. When no document
 * window is active, or it has no binder, operations are queued and replayed once a window with a
 * binder becomes active. Initialize must be called exactly once to subscribe to the application's
 * window changes and pick up the current window. Dispose ends only the subscriptions made in the
 * constructor.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using Dratanor.Data;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Library.Events;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public class PowerPointGlobalUIManager : IGlobalUIManager, IDisposable
    {
        private readonly IApplication                       _application;
        private readonly IApplicationStateManager           _applicationStateManager;
        private readonly ISessionBinderManager              _sessionBinderManager;
        private readonly IDisposable                        _subscription;
        /// <summary>
        /// The application's active window is stored even when it has no document window.
        /// ExecuteOnFirstActiveWindow reads it to decide whether to run an operation now or queue
        /// it.
        /// </summary>
        private          IApplicationWindow                 _activeApplicationWindow;
        private          EventSource<IGlobalUIManager, Events.Arguments.DataEventArgs<IWindow>> _activeWindowChanged;
        /// <summary>
        /// The binder-side window that was last resolved. It is compared by reference to decide
        /// whether ActiveWindowChanged is raised.
        /// </summary>
        private          IWindow                            _activeWindow;
        private          EventListener                      _listener;

        /// <summary>
        /// Guards Initialize so that it runs only once.
        /// </summary>
        private readonly InterlockedBoolean                 _initialized         = new InterlockedBoolean();
        /// <summary>
        /// Operations waiting for an active window, kept in arrival order. Add returns a new array,
        /// so the field is reassigned on every enqueue and cleared after each flush.
        /// </summary>
        private ImmutableArray<Action<IUIHandler, IStatefulCommandHandlerContainer>> _queuedOperation = ImmutableArray<Action<IUIHandler, IStatefulCommandHandlerContainer>>.Empty;

        public PowerPointGlobalUIManager(
            IApplicationStateManager applicationStateManager,
            IApplication application,
            ISessionBinderManager sessionBinderManager,
            IAppNotificationSource notificationSource)
        {
            _applicationStateManager = applicationStateManager;
            _application             = application;
            _sessionBinderManager    = sessionBinderManager;
            // UI state changes and the application's notifications are routed through
            // ExecuteOnFirstActiveWindow, so they are queued when no window is active. Nulls are
            // dropped first; each signal pulls every notification waiting in the source.
            _subscription = StableCompositeDisposable.Create(
                _applicationStateManager.UiStateChanged
                                        .ExceptNulls()
                                        .Subscribe(
                                            operation => ExecuteOnFirstActiveWindow((uiHandler, _) => uiHandler.Execute(operation))),
                notificationSource.Signal.Subscribe(_ =>
                {
                    foreach (var notification in notificationSource.Pull())
                        ExecuteOnFirstActiveWindow((uiHandler, _) => uiHandler.Execute(
                            new UINotificationOperation(notification.Text, notification.Type, notification.Commands, notification.OnClose)));
                }));
        }

        public IWindow ActiveWindow => _activeWindow;

        public IEvent<IGlobalUIManager, Events.Arguments.DataEventArgs<IWindow>> ActiveWindowChanged => _activeWindowChanged.Get();

        /// <summary>
        /// Runs every queued operation, in order, against the given binder. A failing operation is
        /// logged and the rest still run. The queue is emptied only after all of them have been
        /// tried.
        /// </summary>
        private void FlushOperationBuffer(IWindowBinder windowBinder)
        {
            if (windowBinder == null)
            {
                throw new ArgumentNullException(nameof(windowBinder));
            }

            foreach (var operation in _queuedOperation)
            {
                try
                {
                    operation(windowBinder.UIHandler, windowBinder.Commands);
                }
                catch (Exception exception)
                {
                    Logger.Log(exception);
                }
            }

            _queuedOperation = ImmutableArray<Action<IUIHandler, IStatefulCommandHandlerContainer>>.Empty;
        }

        private void OnActiveWindowChanged()
        {
            _activeWindowChanged.Raise(this, new Events.Arguments.DataEventArgs<IWindow>(_activeWindow));
        }

        private void OnActiveWindowChanged(IApplication sender, Library.Events.EventArguments.DataEventArgs<IApplicationWindow> args)
        {
            UpdateActiveWindow(args.Value);
        }

        /// <summary>
        /// Order matters here. The application window is stored first, queued operations are
        /// flushed against the new binder, and only then is ActiveWindowChanged raised. A listener
        /// therefore sees the queued work already applied.
        /// </summary>
        private void UpdateActiveWindow(IApplicationWindow newWindow)
        {
            var oldWindow = _activeWindow;

            _activeApplicationWindow = newWindow;
            // With no application window the binder-side window is cleared, and the event is
            // raised only if a window was active before.
            if (_activeApplicationWindow == null)
            {
                _activeWindow = null;
                if (!ReferenceEquals(_activeWindow, oldWindow))
                {
                    OnActiveWindowChanged();
                }

                return;
            }

            var window = _activeApplicationWindow.DocumentWindow;
            // An application window without a document window only updates the application window.
            // The previous _activeWindow is kept, no event is raised and the queue is not flushed.
            if (window == null)
            {
                return;
            }

            var windowBinder = _sessionBinderManager.FindWindowBinder(window);
            // Unlike ExecuteOnFirstActiveWindow, which queues when no binder is found, a missing
            // binder here is an error.
            if (windowBinder == null)
            {
                throw new InvalidOperationException("Could not find a WindowBinder");
            }

            _activeWindow = windowBinder.Window;
            FlushOperationBuffer(windowBinder);
            if (!ReferenceEquals(_activeWindow, oldWindow))
            {
                OnActiveWindowChanged();
            }
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        public void DumpNativeStructure()
        {
            foreach (var project in _sessionBinderManager.Sessions.Select(x => x.Session.Project).Distinct())
            {
                foreach (var page in project.Document.Pages)
                {
                    foreach (var pageObject in page.Objects)
                    {
                        if (pageObject is IModifiablePageObject modifiablePageObject)
                        {
                            foreach (var modifier in modifiablePageObject.Modifiers.Flatten())
                            {
                            }
                        }
                    }
                }
            }

            foreach (var sessionBinder in _sessionBinderManager.Sessions)
            {
                foreach (var window in sessionBinder.Session.Windows)
                {
                    var selections       = window.SelectionPipeline.LastResult.PageObjectSelections;
                    foreach (var pageObjectSelectionResult in selections)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The binder is looked up again on every call, so the operation always targets the current
        /// document window. Operations run immediately when a binder exists and are otherwise
        /// appended to the queue for the next window activation.
        /// </summary>
        public void ExecuteOnFirstActiveWindow(Action<IUIHandler, IStatefulCommandHandlerContainer> operationFactory)
        {
            if (operationFactory == null)
            {
                throw new ArgumentNullException(nameof(operationFactory));
            }

            var window = _activeApplicationWindow?.DocumentWindow;
            if (window != null)
            {
                var windowBinder = _sessionBinderManager.FindWindowBinder(window);
                if (windowBinder != null)
                {
                    operationFactory(windowBinder.UIHandler, windowBinder.Commands);
                    return;
                }
            }

            _queuedOperation = _queuedOperation.Add(operationFactory);
        }

        [Obsolete("This should not be necessary")]
        public void Initialize()
        {
            // A call that finds the flag already set throws, so the window-change subscription is
            // never made twice.
            if (_initialized.CompareExchangeTo(true))
            {
                throw new InvalidOperationException("Cannot initialize global ui manager more than once");
            }

            // The listener keeps the subscription for the manager's lifetime; its token is not kept.
            _listener.SubscribeWeak<IApplication, Library.Events.EventArguments.DataEventArgs<IApplicationWindow>>(
                         _application.ActiveWindowChanged,
                         OnActiveWindowChanged);

            // Reads the application's current window once, so state is correct even if no change
            // event ever fires. This also flushes any operations queued before Initialize.
            UpdateActiveWindow(_application.ActiveWindow);
        }
    }
}
