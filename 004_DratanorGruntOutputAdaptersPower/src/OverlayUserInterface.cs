/*
 * Builds and owns the overlay window that draws the add-in's interface over a document window, and
 * forwards object positioning, key-shape selection, insertion picking and collision-box display to
 * the slide interface control. The constructor creates the overlay from the application and
 * workspace window handles and attaches a UserInterfaceRoot. It fills that root with a slide
 * decorator, a notification panel, a busy indicator host when a non-blocking dispatcher exists,
 * and the slide interface control. The order matters because later parts take services from
 * earlier ones. A nested handler hosts the busy indicator on that separate dispatcher and posts
 * progress and status changes to it. Dispose tears down the focus manager, busy handler, overlay,
 * task pane view model, slide control and decorator.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
    using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
    using System.Reactive.Concurrency;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Dratanor.Analytics;
    using Dratanor.Data.DataServices;
    using Dratanor.Events;
    using Dratanor.Foundation;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
    using Dratanor.Input;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Behavior.Evaluators;
    using Dratanor.Oak.Core.Configuration;
    using Dratanor.Oak.Core.DataServiceManagement;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.DocumentModel.Templating;
    using Dratanor.Oak.Core.Environment;
    using Dratanor.Oak.Core.IO;
    using Dratanor.Oak.Core.Positioning;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Processes.Highlighting;
    using Dratanor.Oak.Core.Processes.Observers;
    using Dratanor.Oak.Core.Processes.Selection;
    using Dratanor.Oak.Core.Services;
    using Dratanor.Oak.UI;
    using Dratanor.Oak.UI.Behaviors;
    using Dratanor.Oak.UI.Commands;
    using Dratanor.Oak.UI.Gizmos;
    using Dratanor.Oak.UI.Icons;
    using Dratanor.Oak.UI.Services;
    using Dratanor.Oak.UI.ViewModels;
    using Dratanor.PowerPoint.Augmentation;
    using Dratanor.UI.WindowOverlay;
    using Dratanor.UI.WpfControls.Controls;
    using JetBrains.Annotations;
    using Dratanor.Foundation.Collections;
    using Dratanor.Library;
    using Dratanor.Library.Collections;
    using Dratanor.Library.Geometry;
    using Size = System.Windows.Size;

    [UsedImplicitly]
    public class OverlayUserInterface : IOverlayUserInterface
    {
        private readonly BusyUserInterfaceHandler _busyHandler;
        private readonly IDocumentWindow _documentWindow;
        private readonly FocusDetectorService _focusDetectorService;
        /// <summary>
        /// Disposed only when it holds a value.
        /// </summary>
        private readonly Maybe<FocusInspectorControl> _focusInspectorControl;
        /// <summary>
        /// Empty when no non-blocking dispatcher is available; the busy handler then builds no
        /// indicator host.
        /// </summary>
        private readonly Maybe<Dispatcher> _nonBlockingDispatcher;
        private readonly NotificationPanel _notificationPanel;
        /// <summary>
        /// Supplies the scale service and slide-area grid to the slide interface control, and holds
        /// that control and the task pane view model.
        /// </summary>
        private readonly SlideOverlayDecorator _overlayDecorator;
        private readonly IOverlay _overlay;
        private readonly SlideInterfaceControl _slideInterfaceControl;
        private readonly BasicTaskpaneVM _taskpaneVM;
        private readonly IVisualStateInfluencer _visualStateInfluencer;
        private readonly WindowFocusManager _windowFocusManager;

        public OverlayUserInterface([NotNull] IUIHandler uIHandler, [NotNull] ISession session,
            [NotNull] IDocumentWindow documentWindow, [NotNull] IKeyHandler keyHandler, [NotNull] INonBlockingDispatcher nonBlockingDispatcher, [NotNull] IProgressReporter progressReporter, [NotNull] IResultInspector resultInspector,
            [NotNull] IProjectPipeline projectPipeline, [NotNull] ISlideInterfaceModel slideInterfaceModel, [NotNull] IClipboardDataService clipboardDataService,
            [NotNull] IIconGeometryLibrary iconGeometryLibrary, [NotNull] IConfiguration configuration, [NotNull] IModifierObserver modifierObserver,
            [NotNull] IUiOperationIdTransformer idTransformer, [NotNull] IEnvironment environment, [NotNull] IMetricsTracker metricsTracker,
            [NotNull] ICellToolboxProducer cellToolboxProducer, [NotNull] ITopLevelExceptionHandler topLevelExceptionHandler,
            [NotNull] IHotkeyListener hotkeyListener, [NotNull] IOverlayWindowFactory overlayWindowFactory,
            [NotNull] IPageObjectControlHandlerFactory pageObjectControlHandlerFactory, [NotNull] IHighlightPipeline highlightPipeline,
            [NotNull] ISelectionPipeline selectionPipeline, [NotNull] IViewModelFactory viewModelFactory,
            [NotNull] IConnectedDataServiceRepository dataServicePipeline, [NotNull] IWindowsNativeService windowsNativeService,
            [NotNull] IStatefulCommandHandlerContainer commands,
            IPageObjectNotificationProvider notificationProvider, IPageBoundsRoundingLayout pageBoundsRoundingLayout,
            LicenseCapabilityService licenseCapabilityService, IMouseCaptureServiceFactory mouseCaptureServiceFactory, IMouseService mouseService, IScheduler scheduler, IForceDropMenuAlignmentService dropMenuAlignmentService, IVisualStateInfluencer visualStateInfluencer)
        {
            // Checked first because the overlay is created from this window's Handle below, so a
            // missing window fails here with a clear message.
            if (documentWindow.ApplicationWindow == null)
            {
                throw new InvalidOperationException("Cannot create overlay without application window");
            }

            _documentWindow = documentWindow;
            _visualStateInfluencer = visualStateInfluencer;
            dropMenuAlignmentService.EnsureDropMenuAlignment();
            _nonBlockingDispatcher = nonBlockingDispatcher.GetDispatcher();
            // The overlay is made from two handles: the application window and the document's
            // workspace.
            _overlay = overlayWindowFactory.Create(documentWindow.ApplicationWindow.Handle, documentWindow.WorkspaceHandle);

            UserInterfaceRoot overlayContent = new UserInterfaceRoot();
            _overlay.RootElement = overlayContent;
            _overlayDecorator = new SlideOverlayDecorator(pageBoundsRoundingLayout);
            // Initialized before the slide interface control is built, because that constructor
            // reads the decorator's ScaleService and slide-area grid.
            _overlayDecorator.Initialize(_documentWindow, keyHandler);
            overlayContent.SlideOverlay = _overlayDecorator;

            _notificationPanel = new NotificationPanel();
            // The panel is added to OldLayers before the busy handler adds its host, so the host
            // comes after it in that collection.
            overlayContent.OldLayers.Add(_notificationPanel);
            
            // Receives the same dispatcher Maybe; when it is empty the handler adds nothing to the
            // overlay.
            _busyHandler = new BusyUserInterfaceHandler(overlayContent, _nonBlockingDispatcher, progressReporter);
            _windowFocusManager = new WindowFocusManager(documentWindow, _overlay, windowsNativeService, scheduler);
            _focusDetectorService = new FocusDetectorService(documentWindow, _overlay, windowsNativeService);
            // Set before the factory is handed to the slide interface control, so the factory
            // already holds the detector when the control receives it.
            pageObjectControlHandlerFactory.SetFocusDetectorService(_focusDetectorService);
            
            _slideInterfaceControl = new SlideInterfaceControl(projectPipeline, selectionPipeline, uIHandler, documentWindow, resultInspector,
                slideInterfaceModel, _overlayDecorator.ScaleService,
                iconGeometryLibrary, configuration, keyHandler,
                _visualStateInfluencer, windowsNativeService, _overlayDecorator.GetSlideAreaGrid(), cellToolboxProducer, metricsTracker,
                topLevelExceptionHandler, pageObjectControlHandlerFactory, commands, notificationProvider, hotkeyListener,
                licenseCapabilityService,
                pageBoundsRoundingLayout,
                mouseCaptureServiceFactory, mouseService, scheduler);

            // The decorator takes the control only after it is fully constructed.
            _overlayDecorator.SlideInterface = _slideInterfaceControl;

            // The view model comes from the factory and is disposed together with this object.
            _taskpaneVM = viewModelFactory.Create<BasicTaskpaneVM>();
            _overlayDecorator.TaskPane.BasicTaskpane = _taskpaneVM;
        }

        /// <summary>
        ///    Gets an interface for giving focus to the presentation.
        /// </summary>
        public IFocusDetectorService FocusDetectorService => _focusDetectorService;

        /// <summary>
        ///    Gets the control that displays transient information.
        /// </summary>
        public INotificationPanel NotificationPanel => _notificationPanel;

        public IOverlay Overlay => _overlay;
        public IVisualStateInfluencer VisualStateInfluencer => _visualStateInfluencer;

        /// <summary>
        /// Forwarded unchanged to the slide interface control, as are the other public actions
        /// below.
        /// </summary>
        public void BeginPositionObject(PageObjectKey pageObjectKey)
        {
            _slideInterfaceControl.BeginPositionObject(pageObjectKey);
        }

        public void BeginSelectKeyShape(IEnumerable<IPositionShape> candidatePositions,
            Action<IPositionShape> action)
        {
            _slideInterfaceControl.BeginSelectKeyShape(candidatePositions, action);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_focusInspectorControl.HasValue)
                _focusInspectorControl.Value.Dispose();

            _windowFocusManager.Dispose();
            _busyHandler.Dispose();
            ((IDisposable)_overlay).Dispose();
            _taskpaneVM.Dispose();
            _slideInterfaceControl.Dispose();
            _overlayDecorator.Dispose();
        }

        #endregion

        public void Load()
        {
        }

        public void PickInsertionPosition(Action<Maybe<IPlaceholder>, IPositionDefinition> callback, Size defaultSize)
        {
            _slideInterfaceControl.PickInsertionPosition(callback, defaultSize);
        }

        /// <summary>
        /// Only changes the display mode on the control's collision-box canvas.
        /// </summary>
        public void SetCollisionBoxCanvas(CollisionBoxDisplayMode collisionBoxDisplayMode)
        {
            _slideInterfaceControl.CollisionBoxCanvas.OverlayDisplayMode = collisionBoxDisplayMode;
        }

        /// <summary>
        /// Shows a busy indicator in the overlay's bottom-right corner while the progress reporter
        /// reports Running, and passes progress state to it. The indicator belongs to the
        /// non-blocking dispatcher's thread, so progress and status updates are posted there
        /// instead of being set directly.
        /// </summary>
        private sealed class BusyUserInterfaceHandler : IDisposable
        {
            private readonly IsolatedVisualHost _busyVisualHost;
            private readonly Maybe<Dispatcher> _nonBlockingDispatcher;
            private readonly IProgressReporter _progressReporter;
            private readonly IDisposable _subscription;
            /// <summary>
            /// Set once by RegisterTarget and cleared by Dispose; other methods read it into a
            /// local because another thread can change it.
            /// </summary>
            private BusyIndicator _indicator;
            private EventListener _listener;

            public BusyUserInterfaceHandler(UserInterfaceRoot overlayContent, Maybe<Dispatcher> nonBlockingDispatcher, IProgressReporter progressReporter)
            {
                if (overlayContent == null)
                {
                    throw new ArgumentNullException(nameof(overlayContent));
                }

                _progressReporter = progressReporter ?? throw new ArgumentNullException(nameof(progressReporter));
                _nonBlockingDispatcher = nonBlockingDispatcher;

                // With no dispatcher the host and both subscriptions are never set up, leaving
                // _busyVisualHost and _subscription null.
                if (!_nonBlockingDispatcher.HasValue)
                {
                    return;
                }

                // Passed to the host as its content builder; building the content also registers
                // the new indicator with this handler.
                CreateContentFunction contentCreator = () => CreateBusyIndicator(this);

                // Anchored bottom-right, 20 units in from the right and bottom edges.
                _busyVisualHost = new IsolatedVisualHost(_nonBlockingDispatcher.Value, contentCreator)
                {
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Margin = new Thickness(0, 0, 20, 20),
                };

                overlayContent.OldLayers.Add(_busyVisualHost);

                // Status changes are subscribed weakly; progress changes go through an IDisposable
                // subscription kept for Dispose.
                _listener.SubscribeWeak<IProgressReporter, Library.Events.EventArguments.DataEventArgs<ProgressStatus>>(_progressReporter.StatusChanged, this.ProgressReporterOnStatusChanged);
                _subscription = _progressReporter.ProgressChanged.Subscribe(this.ProgressReporterOnProgressChanged);
            }

            private static Visual CreateBusyIndicator(BusyUserInterfaceHandler handler)
            {
                if (handler == null)
                {
                    throw new ArgumentNullException(nameof(handler));
                }

                const string StylesResourcePath = "pack://application:,,,/Dratanor;component/004_DratanorGruntOutputAdaptersPower/src/UI/BusyIndicatorResources.xaml";
                // The styles load from the pack URI above, so the resource dictionary must exist
                // at that path in that assembly.
                ResourceDictionary resources = new ResourceDictionary { Source = new Uri(StylesResourcePath, UriKind.Absolute) };
                BusyIndicator indicator = new BusyIndicator { Resources = resources };

                // Registered before returning, so posted updates can reach the indicator as soon
                // as it exists; building a second one makes RegisterTarget throw.
                handler.RegisterTarget(indicator);

                return indicator;
            }

            private void InvokeOnIndicatorDispatcher(Action<BusyIndicator> action)
            {
                // Copied once so the posted delegate uses this indicator even if Dispose clears
                // the field meanwhile; while it is null, updates are dropped, not queued.
                BusyIndicator copy = _indicator;

                if (!_nonBlockingDispatcher.HasValue || copy == null)
                {
                    return;
                }

                Dispatcher dispatcher = _nonBlockingDispatcher.Value;
                // ReSharper disable once ImplicitlyCapturedClosure
                dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(delegate { action(copy); }));
            }

            private void ProgressReporterOnProgressChanged(ProgressState progressState)
            {
                InvokeOnIndicatorDispatcher(delegate(BusyIndicator indicator) { indicator.State = progressState; });
            }

            private void ProgressReporterOnStatusChanged(IProgressReporter sender, Library.Events.EventArguments.DataEventArgs<ProgressStatus> args)
            {
                // Any status other than Running hides the indicator.
                Boolean isBusy = args.Value == ProgressStatus.Running;
                // isBusy is computed on the caller's thread and captured, so the posted delegate
                // does not read args later.
                InvokeOnIndicatorDispatcher(delegate(BusyIndicator indicator) { indicator.IsBusy = isBusy; });
            }

            /// <inheritdoc />
            public void Dispose()
            {
                // Atomically takes the indicator and clears the field, so a later call finds null
                // and returns without repeating the teardown.
                BusyIndicator indicator = Interlocked.Exchange(ref _indicator, null);

                if (indicator == null)
                {
                    return;
                }

                _subscription?.Dispose();
                _listener.Unsubscribe<IProgressReporter, Library.Events.EventArguments.DataEventArgs<ProgressStatus>>(_progressReporter.StatusChanged, this.ProgressReporterOnStatusChanged);
                _busyVisualHost?.Exit();
            }

            public void RegisterTarget(BusyIndicator indicator)
            {
                if (indicator == null)
                {
                    throw new ArgumentNullException(nameof(indicator));
                }

                // Stores the indicator only when none is stored; a non-null previous value means a
                // target was already registered.
                BusyIndicator oldIndicator = Interlocked.CompareExchange(ref _indicator, indicator, null);

                if (oldIndicator != null)
                {
                    throw new InvalidOperationException("Cannot register a target multiple times");
                }
            }

            /// <summary>
            /// Unlike the status handler, this sets IsBusy on the calling thread rather than
            /// posting to the dispatcher.
            /// </summary>
            public void SetIsBusyState(Boolean isBusy)
            {
                BusyIndicator indicator = _indicator;

                if (indicator != null)
                {
                    indicator.IsBusy = isBusy;
                }
            }
        }
    }
}
