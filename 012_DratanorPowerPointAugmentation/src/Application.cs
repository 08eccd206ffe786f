/*
 * Wraps the PowerPoint application object, exposing augmented presentations, document windows and
 * application windows, and keeps them in step with the host's events. The constructor only wires
 * command handling and the synchronization machinery. Start must run next: it obtains the core
 * application, builds the presentation and window collections, resolves the active window,
 * subscribes to host events and starts the syncer, in that order. Each event handler first checks
 * that the collections exist, then maps the COM object to its augmented counterpart and either
 * forwards the event or updates the active window. Stop halts the syncer and services and disposes
 * the windows, while Dispose releases the composition strategy and the presentations.
 */
using System;
using System.Linq;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.InteropServices;
using Dratanor.PowerPoint.Augmentation.Services;
using Dratanor.PowerPoint.Augmentation.Synchronization;
using Dratanor.PowerPoint.EventArguments;
using EApplication = Dratanor.PowerPoint.IApplication;
using IApplication = Dratanor.PowerPoint.Augmentation.IApplication;
using IDocumentWindow = Dratanor.PowerPoint.IDocumentWindow;

namespace Dratanor.PowerPoint.Augmentation
{
    public partial class Application : IApplication, IDisposable
    {
        #region Fields

        /// <summary>
        /// Kept for the lifetime of this object; in its constructor it subscribes weakly to the
        /// command hub's before and after events.
        /// </summary>
        private readonly ApplicationCommandHandler _commandHandler;
        private readonly CompositionStrategy _compositionStrategy;
        private readonly IComRelease _comRelease;
        /// <summary>
        /// Built from this instance and handed to CompositionStrategy, which the synchronization
        /// service drives on each timer tick it receives.
        /// </summary>
        private readonly DefaultSynchronizationWorkerCollectionSource _compositionSource;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly ApplicationInteraction _interaction;
        private readonly IMachineIdentification _machineIdentification;
        private readonly IOfficeCommandHub _officeCommandHub;
        private readonly Office.IRibbon _ribbon;
        private readonly ApplicationServices _services;
        /// <summary>
        /// Wraps the timer and the composition strategy; Start, Stop and SuspendSyncer all route
        /// through it.
        /// </summary>
        private readonly Services.ApplicationSyncronizationService _syncerController;
        private readonly IBuildableThreadContextGateway _threadContextGateway;
        private EventSource<IApplication, DataEventArgs<IApplicationWindow>> _activeWindowChanged;
        /// <summary>
        /// Null until a window is activated or resolved in Start, and null again after the active
        /// window's host window is deactivated.
        /// </summary>
        private ApplicationWindow _activeWindow;
        private ICommandBars _commandBars;
        private EApplication _coreApplication;
        private EventListener _listener;
        /// <summary>
        /// Null until Start; every handler that needs it returns early while it is null.
        /// </summary>
        private PresentationCollection _presentations;
        private EventSource<IApplication, EventArgs> _started;
        private Office.Augmentation.Services.IWin32Api _win32Api;
        /// <summary>
        /// Created in Start after _presentations, because its Initialize call takes the
        /// presentation collection.
        /// </summary>
        private ApplicationWindowCollection _windows;

        #endregion

        #region Constructors

        /// <summary>
        /// Only wiring happens here; no host object exists until Start runs, so Quit and the
        /// collection properties are usable only after Start.
        /// </summary>
        public Application(IBuildableThreadContextGateway threadContextGateway, Office.IRibbon ribbon,
                           IOfficeCommandHub officeCommandHub,
                           IOfficeExceptionHandler exceptionHandler,
                           ISynchronizationTimer synchronizationTimer,
                           IComRelease comRelease,
                           IMachineIdentification machineIdentification)
        {
            _threadContextGateway  = threadContextGateway;
            _ribbon                = ribbon;
            _officeCommandHub      = officeCommandHub;
            _comRelease            = comRelease;
            _machineIdentification = machineIdentification;
            // Registers Undo and Redo with the hub; ApplicationCommandHandler syncs the active
            // presentation's history after either one and throws for any other command type it is
            // told about.
            _officeCommandHub.AddCommand(new UndoOfficeCommand());
            _officeCommandHub.AddCommand(new RedoOfficeCommand());
            _interaction       = new ApplicationInteraction();
            _commandHandler    = new ApplicationCommandHandler(this, officeCommandHub);
            // Taken from the dispatcher current at construction and shared with the services, and
            // later with the presentation and window collections.
            _dispatcherGuard   = DispatcherGuard.FromCurrentDispatcher();
            _services          = new ApplicationServices(exceptionHandler, _comRelease, _dispatcherGuard, threadContextGateway);
            _compositionSource = new DefaultSynchronizationWorkerCollectionSource(this);
            _compositionStrategy = new CompositionStrategy(this, _compositionSource);
            _syncerController    = new Services.ApplicationSyncronizationService(synchronizationTimer, _compositionStrategy);
        }

        #endregion

        #region Properties

        IApplicationWindow IApplication.ActiveWindow => _activeWindow;

        IInteraction IApplication.Interaction => _interaction;

        IPresentationCollection IApplication.Presentations => _presentations;

        internal ApplicationWindow ActiveWindow => _activeWindow;

        public ICommandBars CommandBars => _commandBars;

        internal EApplication CoreApplication => _coreApplication;

        public Office.IRibbon Ribbon => _ribbon;

        /// <summary>
        /// Null until Start reads the version and build from the core application.
        /// </summary>
        public PowerPointVersion? Version { get; private set; }

        public Office.Augmentation.Services.IWin32Api Win32Api => _win32Api;

        public IApplicationWindowCollection Windows => _windows;

        /// <summary>
        /// Raised with the new window after each activation, and with null when the active window's
        /// host window is deactivated.
        /// </summary>
        public IEvent<IApplication, DataEventArgs<IApplicationWindow>> ActiveWindowChanged =>
            _activeWindowChanged.Get();

        public IEvent<IApplication, EventArgs> Started => _started.Get();

        #endregion

        #region Methods

        private void ApplicationOnColorSchemeChanged(EApplication sender,
                                                     ColorSchemeChangedEventArgs args)
        {
            // The null-conditional covers events arriving before Start; a slide range whose parent
            // has no augmented Presentation is ignored.
            if (_presentations?.GetAugmented(args.SlideRange.Parent) is Presentation
                augmentedPresentation)
                augmentedPresentation.OnColorSchemeChanged(args.SlideRange);
        }

        private void ApplicationOnNewOrOpenPresentation(EApplication
                                                            sender,
                                                        NewOrOpenPresentationEventArgs args)
        {
            if (_presentations == null)
                return;
            if (_presentations.GetAugmented(args.Presentation) is not Presentation
                augmentedPresentation)
                return;
            // A presentation already in the collection was handled before, so a repeated
            // notification changes nothing.
            if (_presentations.Contains(augmentedPresentation))
                return;
            // A presentation with no window only needs the collection synchronized, since there is
            // no application window to link or activate.
            if (args.Presentation.Windows.Count == 0) {
                _presentations.Synchronize();
                return;
            }

            // Host window collections are 1-based, so index 1 is the presentation's first window.
            var augmentedDocumentWindow = augmentedPresentation.Windows.GetAugmented(args.Presentation.Windows[1]);
            if (_windows == null)
                return;
            // Records whether the window was created here, so it is added to _windows only once
            // synchronization has succeeded.
            var addApplicationWindow = false;
            var applicationWindow    = _windows.GetByDocumentWindow(augmentedDocumentWindow);
            if (applicationWindow == null) {
                applicationWindow = _windows.CreateApplicationWindow(augmentedDocumentWindow);
                addApplicationWindow = true;
            }

            // The link from document window to application window is set before Synchronize and
            // undone if it throws, so a failed sync leaves no half-linked window; the exception
            // still propagates.
            augmentedDocumentWindow.SetApplicationWindow(applicationWindow);
            try {
                _presentations.Synchronize();
            } catch {
                augmentedDocumentWindow.RemoveApplicationWindow(applicationWindow);
                throw;
            }

            // Only after a successful sync is the reverse link set, a newly created window added
            // to the collection, and the window made active.
            applicationWindow.SetDocumentWindow(augmentedDocumentWindow);
            if (addApplicationWindow)
                _windows.Add(applicationWindow);
            SetActiveWindow(applicationWindow);
        }

        private void ApplicationOnPresentationBeforeSave(EApplication
                                                             sender,
                                                         PresentationBeforeSaveEventArgs
                                                             args)
        {
            if (_presentations == null)
                return;
            if (_presentations.GetAugmented(args.Presentation) is not Presentation
                augmentedPresentation)
                return;
            // Lets the augmented presentation do its own work before the host saves; presentations
            // with no augmented counterpart are ignored.
            augmentedPresentation.OnSaving();
        }

        private void ApplicationOnPresentationCloseFinal(EApplication
                                                             sender,
                                                         PresentationCloseFinalEventArgs
                                                             args)
        {
            if (_presentations == null)
                return;
            if (_windows == null)
                return;
            var           presentationCore  = args.Presentation;
            // A null result means the presentation has no augmented counterpart, and then nothing
            // is detached or removed.
            IPresentation presentationClose = _presentations.TryGetAugmented(presentationCore);
            if (presentationClose == null)
                return;
            // Every application window showing a document window of the closing presentation is
            // detached first, by reference comparison, so none keeps pointing at a presentation
            // that is about to leave the collection.
            foreach (var applicationWindow in _windows.GetInternalEnumerable()) {
                if (applicationWindow.DocumentWindow?.Presentation == presentationClose)
                    applicationWindow.SetDocumentWindow(null);
            }

            // Removal is keyed by the core presentation object, not the augmented one.
            _presentations.RemoveExplicit(presentationCore);
        }

        private void ApplicationOnPresentationNewSlide(EApplication sender,
                                                       PresentationNewSlideEventArgs
                                                           args)
        {
            if (_presentations == null)
                return;
            if (_presentations.GetAugmented(args.Presentation) is not Presentation
                augmentedPresentation)
                return;
            // Forwards the new slide to the augmented presentation's slide collection.
            augmentedPresentation.Slides.OnEventNewSlide(args.Slide);
        }

        private void ApplicationOnWindowActivated(EApplication sender,
                                                  DataEventArgs<PowerPoint.IDocumentWindow> args)
        {
            if (_windows == null)
                return;
            if (_presentations == null)
                return;
            if (_presentations.GetAugmented(args.Value.Presentation) is not Presentation
                augmentedPresentation)
                return;
            var eobDocumentWindow = args.Value;
            var augmentedDocumentWindow =
                augmentedPresentation.Windows.GetAugmented(eobDocumentWindow);
            var             addApplicationWindow = false;
            ApplicationWindow applicationWindow  = _windows.GetByDocumentWindow(augmentedDocumentWindow);
            if (applicationWindow == null) {
                applicationWindow = _windows.CreateApplicationWindow(augmentedDocumentWindow);
                addApplicationWindow = true;
            }

            // An application window that already has a document window is just reactivated;
            // otherwise it is linked as in ApplicationOnNewOrOpenPresentation, with the
            // presentation's own window collection also synchronized, and the link is undone if
            // either sync throws.
            if (applicationWindow.DocumentWindow == null) {
                augmentedDocumentWindow.SetApplicationWindow(applicationWindow);
                try {
                    _presentations.Synchronize();
                    augmentedPresentation.Windows.Synchronize();
                } catch {
                    augmentedDocumentWindow.RemoveApplicationWindow(applicationWindow);
                    throw;
                }

                applicationWindow.SetDocumentWindow(augmentedDocumentWindow);
            }

            // SetActiveWindow runs on every activation, even of the window that is already active,
            // so listeners and the Ribbon see each one.
            if (addApplicationWindow)
                _windows.Add(applicationWindow);
            SetActiveWindow(applicationWindow);
        }

        private void ApplicationOnWindowDeactivated(EApplication sender,
                                                    DataEventArgs<PowerPoint.IDocumentWindow> args)
        {
            if (_windows == null)
                return;
            if (_presentations == null)
                return;
            // Only the deactivation of the host window behind the current active window counts;
            // the reference comparison against the COM object rejects any other window.
            if (
                !ReferenceEquals(_activeWindow?.DocumentWindow?.CoreDocumentWindow,
                                 args.Value))
                return;
            // Set directly because SetActiveWindowCore rejects null; listeners then receive
            // ActiveWindowChanged with a null window.
            _activeWindow = null;
            // Force Office to re-evaluate the Ribbon's UI - This causes UI in the Ribbon to be disabled
            _ribbon?.Invalidate();
            _activeWindowChanged.Raise(this, new DataEventArgs<IApplicationWindow>(null));
        }

        private void ApplicationOnWindowSelectionChanged(EApplication
                                                             sender,
                                                         WindowSelectionChangeEventArgs
                                                             args)
        {
            if (_presentations == null)
                return;
            if (_presentations.GetAugmented(args.DocumentWindow.Presentation) is not Presentation
                augmentedPresentation)
                return;
            // Hands the new selection to the augmented document window of the presentation that
            // owns the host window.
            augmentedPresentation.Windows.GetAugmented(args.DocumentWindow)
                                 .OnEventSelectionChanged(args.Selection);
        }

        /// <summary>
        /// The path for every non-null active window: store it, invalidate the Ribbon, then raise
        /// ActiveWindowChanged with the stored window.
        /// </summary>
        private void SetActiveWindow(ApplicationWindow applicationWindow)
        {
            SetActiveWindowCore(applicationWindow);
            // Force Office to re-evaluate the Ribbon's UI - This only causes enabled/active UI in the Ribbon to be enabled
            _ribbon?.Invalidate();
            _activeWindowChanged.Raise(this, new DataEventArgs<IApplicationWindow>(_activeWindow));
        }

        private void SetActiveWindowCore(ApplicationWindow applicationWindow)
        {
            // Throws ArgumentNullException on null, so the active window is cleared only by
            // ApplicationOnWindowDeactivated.
            _activeWindow = applicationWindow ?? throw new ArgumentNullException(nameof(applicationWindow));
        }

        private void TryResolveActiveApplicationWindow()
        {
            // Returns quietly when the host reports no active window.
            if (_coreApplication?.ActiveWindow == null)
                return;
            if (_windows == null)
                return;
            // The host handle is converted to IntPtr so it can be compared with each
            // DocumentWindow.Handle.
            IntPtr activeDocumentWindowHandle   = (IntPtr)_coreApplication.ActiveWindow.HWND;
            // Windows without a document window are skipped; if none matches the handle, First
            // throws InvalidOperationException, which leaves Start before any host event is
            // subscribed.
            ApplicationWindow applicationWindow = _windows.GetInternalEnumerable().Where(x => x.DocumentWindow != null)
                                                          .First(x => x.DocumentWindow.Handle
                                                                       .Equals(
                                                                                   activeDocumentWindowHandle));
            // It is assumed that if the application window exists, its DocumentWindow does not need resolving                
            SetActiveWindow(applicationWindow);
        }

        /// <summary>
        /// Releases the composition strategy and the presentations; the windows are disposed by
        /// Stop instead.
        /// </summary>
        public void Dispose()
        {
            _compositionStrategy.Dispose();
            _presentations?.Dispose();
        }

        public void Start(Microsoft.Office.Interop.PowerPoint.Application com_application,
                          Office.Augmentation.Services.IWin32Api win32Api)
        {
            _win32Api = win32Api;
            // The Win32 gateway is registered with the thread context gateway before the services
            // start.
            _threadContextGateway.Add(win32Api.Gateway);
            // Every step below reads the core application obtained here.
            _coreApplication = _services.Start(com_application);
            Version          = new PowerPointVersion(_coreApplication.Version, _coreApplication.Build);
            // The collection receives a delegate that reads _coreApplication.Presentations, not
            // the host collection itself.
            _presentations = new PresentationCollection(() => _coreApplication.Presentations, _dispatcherGuard,
                                                        _win32Api, _machineIdentification);
            _windows = new ApplicationWindowCollection(_dispatcherGuard, _win32Api);
            _windows.Initialize(_presentations);
            _commandBars = _coreApplication.CommandBars;
            // Runs before any subscription, so the initial active window is set without waiting
            // for a host event.
            TryResolveActiveApplicationWindow();
            // All host events are subscribed weakly; by this point both collections exist, so the
            // handlers' null guards pass.
            _listener.SubscribeWeak<EApplication, DataEventArgs<PowerPoint.IDocumentWindow>>(
                       _coreApplication.WindowActivated,
                       ApplicationOnWindowActivated);
            _listener.SubscribeWeak<EApplication, DataEventArgs<PowerPoint.IDocumentWindow>>(
                       _coreApplication.WindowDeactivated,
                       ApplicationOnWindowDeactivated);
            _listener.SubscribeWeak<EApplication, PresentationNewSlideEventArgs>(
                       _coreApplication.PresentationNewSlide,
                       ApplicationOnPresentationNewSlide);
            _listener.SubscribeWeak<EApplication, WindowSelectionChangeEventArgs>(
                       _coreApplication
                          .WindowSelectionChanged,
                       ApplicationOnWindowSelectionChanged);
            _listener
               .SubscribeWeak<EApplication,
                    NewOrOpenPresentationEventArgs>(
                         _coreApplication.NewOrOpenPresentation,
                         ApplicationOnNewOrOpenPresentation);
            _listener
               .SubscribeWeak<EApplication,
                    PresentationCloseFinalEventArgs>(
                         _coreApplication.PresentationCloseFinal,
                         ApplicationOnPresentationCloseFinal);
            _listener
               .SubscribeWeak<EApplication,
                    PresentationBeforeSaveEventArgs>(
                         _coreApplication.PresentationBeforeSave,
                         ApplicationOnPresentationBeforeSave);
            _listener
               .SubscribeWeak<EApplication,
                    ColorSchemeChangedEventArgs>(_coreApplication
                                                      .ColorSchemeChanged,
                                                  ApplicationOnColorSchemeChanged);
            // The syncer starts only after all host events are wired, and Started is raised last,
            // so its listeners see a fully started application.
            _syncerController.Start();
            _started.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Requires Start, since _coreApplication is set only there.
        /// </summary>
        public void Quit() => _coreApplication.Quit();

        /// <summary>
        /// Stops the syncer first, then the services, then disposes the windows; the presentations
        /// remain until Dispose.
        /// </summary>
        public void Stop()
        {
            _syncerController.Stop();
            _services.Stop();
            _windows?.Dispose();
        }

        /// <summary>
        /// Returns the sync service's suspension token; ApplicationCommandHandler holds one for the
        /// span of an Office command and disposes it afterwards.
        /// </summary>
        internal IDisposable SuspendSyncer()
        {
            return _syncerController.Suspend();
        }
        #endregion
    }
}
