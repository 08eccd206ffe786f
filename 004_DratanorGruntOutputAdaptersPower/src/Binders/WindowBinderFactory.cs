/*
 * Builds the parts that one document window needs and returns them bundled in a WindowBinder.
 * Shared services arrive once through the constructor and are reused by every Create call. Create
 * then builds the per-window parts in order: a UI manager for the session, a slide interface model
 * and Window, a command handler container, colour factories, and a UIHandler wired to all of them.
 * The new window is registered with the session's interaction windows before the binder is
 * returned.
 */
using System;
using Dratanor.Foundation.Protocol.Dependency;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Input;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Storage;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.ContextMenus;
using Dratanor.Oak.UI.Gizmos;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Analytics;
using Dratanor.WebApi.Models;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// Creates window binders
    /// </summary>
    public sealed class WindowBinderFactory : IWindowBinderFactory
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly ICellToolboxProducer _cellToolboxProducer;
        private readonly IChartObjectContextMenuItemsFactory _chartObjectContextMenuItemsFactory;
        private readonly IClipboardDataService _clipboardDataService;
        private readonly IConfiguration _configuration;
        private readonly IEnvironment _environment;
        private readonly IFontRepository _fontRepository;
        /// <summary>
        /// This field is built in the constructor rather than injected. It evaluates the GruntTool
        /// license capability against the application state manager and goes into every slide
        /// interface model this factory creates.
        /// </summary>
        private readonly LicenseCapabilityEvaluator _gruntToolsCapabilityEvaluator;
        private readonly IHotkeyListener _hotkeyListener;
        private readonly IUiOperationIdTransformer _idTransformer;
        private readonly IKeyHandler _keyHandler;
        private readonly IMetricsTracker _metricsTracker;
        private readonly INonBlockingDispatcher _nonBlockingDispatcher;
        private readonly IProgressReporter _progressReporter;
        private readonly IRibbonButtonManagerFactory _ribbonButtonManagerFactory;
        private readonly IStatefulCommandHandlerContainerFactory _statefulCommandHandlerContainerFactory;
        private readonly ITableObjectContextMenuItemsFactory _tableObjectContextMenuItemsFactory;
        private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;
        private readonly IUIManagerFactory _uiManagerFactory;
        private readonly IThemeColorVariationGenerator _variationGenerator;

        public WindowBinderFactory(
            ITopLevelExceptionHandler topLevelExceptionHandler,
            IKeyHandler keyHandler,
            IProgressReporter progressReporter,
            IUIManagerFactory uiManagerFactory,
            IStatefulCommandHandlerContainerFactory statefulCommandHandlerContainerFactory,
            ITableObjectContextMenuItemsFactory tableObjectContextMenuItemsFactory,
            IChartObjectContextMenuItemsFactory chartObjectContextMenuItemsFactory,
            IRibbonButtonManagerFactory ribbonButtonManagerFactory,
            IClipboardDataService clipboardDataService,
            IFontRepository fontRepository,
            IThemeColorVariationGenerator variationGenerator,
            IConfiguration configuration,
            IEnvironment environment,
            IUiOperationIdTransformer idTransformer,
            IMetricsTracker metricsTracker,
            ICellToolboxProducer cellToolboxProducer,
            IApplicationStateManager applicationStateManager,
            IHotkeyListener hotkeyListener,
            INonBlockingDispatcher nonBlockingDispatcher)
        {
            _topLevelExceptionHandler = topLevelExceptionHandler;
            _keyHandler = keyHandler;
            _progressReporter = progressReporter;
            _uiManagerFactory = uiManagerFactory;
            _statefulCommandHandlerContainerFactory = statefulCommandHandlerContainerFactory;
            _tableObjectContextMenuItemsFactory = tableObjectContextMenuItemsFactory;
            _chartObjectContextMenuItemsFactory = chartObjectContextMenuItemsFactory;
            _ribbonButtonManagerFactory = ribbonButtonManagerFactory;
            _clipboardDataService = clipboardDataService;
            _fontRepository = fontRepository;
            _variationGenerator = variationGenerator;
            _configuration = configuration;
            _environment = environment;
            _idTransformer = idTransformer;
            _metricsTracker = metricsTracker;
            _cellToolboxProducer = cellToolboxProducer;
            _applicationStateManager = applicationStateManager;
            _hotkeyListener = hotkeyListener;
            // This is the only argument checked here. A missing dispatcher throws
            // ArgumentNullException at construction, while the other dependencies are stored as
            // given.
            _nonBlockingDispatcher = nonBlockingDispatcher ?? throw new ArgumentNullException(nameof(nonBlockingDispatcher));
            // This must come after _applicationStateManager is assigned, because the evaluator is
            // given that field's value.
            _gruntToolsCapabilityEvaluator = new LicenseCapabilityEvaluator(_applicationStateManager, LicenseCapability.GruntTool);
        }

        /// <summary>
        /// Each call produces a fresh UI manager, a Window with a new unique key, a command handler
        /// container and a UIHandler, while the injected services are shared across calls.
        /// projectBinder supplies the binder resolver and recent colours. The native finder, slide
        /// name service and location resolver pass only into the command handler container.
        /// </summary>
        public IWindowBinder Create(ISession session, IProjectBinder projectBinder, IDocumentWindow documentWindow, IProjectLocationResolver projectLocationResolver, INativeFinder nativeFinder, IPageNameService slideNameService)
        {
            // The resolver is not used while building the window; it is handed on to the
            // WindowBinder at the end.
            var binderResolver = projectBinder.BinderResolver;
            var uiManager = _uiManagerFactory.Create(session);
            
            // session1 refers to the same session. Its pipeline feeds the UIHandler, and its
            // Interaction.Windows later receives the new window.
            var session1 = session;
            var projectPipeline = session1.Pipeline;
            // The selection and highlight pipelines come from the UI manager created for this
            // window, not from the session.
            var selectionPipeline = uiManager.SelectionPipeline;
            var highlightPipeline = uiManager.HighlightPipeline;
            
            var slideInterfaceModel = new SlideInterfaceModel(documentWindow, uiManager.SelectionPipeline, _configuration, _gruntToolsCapabilityEvaluator);
            var window = new Window(Key.CreateUnique(), uiManager, session);
            
            // This links the manager to its window before the command handler container and
            // UIHandler are built around both.
            uiManager.SetWindow(window);

            // The container is given the window, the native document window and the slide model.
            // The same container is then installed on the UI manager, passed to the UIHandler and
            // used by the ribbon button manager, so all three share one set of handlers.
            var commandHandlerContainer = _statefulCommandHandlerContainerFactory.Create(
                window,
                documentWindow,
                slideInterfaceModel,
                nativeFinder,
                slideNameService,
                projectLocationResolver);
            
            uiManager.SetCommandHandlerContainer(commandHandlerContainer);

            // Both colour factories are per-window and built on the same variation generator. The
            // swatch source also takes the recent colours held by the project binder.
            var colorSwatchSourceFactory = new ColorSwatchSourceFactory(window, _configuration, projectBinder.RecentColors, _variationGenerator);
            var colorSchemeResolverFactory = new ColorSchemeResolverFactory(window, _variationGenerator);
            
            // The UIHandler is created only after the command handler container exists, because it
            // takes that container as its last argument. It also receives the three pipelines and
            // most of the injected services.
            var uiHandler = new UIHandler(
                documentWindow,
                window,
                _keyHandler,
                _nonBlockingDispatcher,
                _progressReporter,
                projectPipeline,
                selectionPipeline,
                highlightPipeline,
                slideInterfaceModel,
                _clipboardDataService,
                _tableObjectContextMenuItemsFactory,
                _chartObjectContextMenuItemsFactory,
                _fontRepository,
                colorSwatchSourceFactory,
                colorSchemeResolverFactory,
                _configuration,
                _idTransformer,
                _environment,
                _metricsTracker,
                _cellToolboxProducer,
                _topLevelExceptionHandler,
                _hotkeyListener,
                _applicationStateManager,
                commandHandlerContainer);

            // The handler is installed only once it is fully constructed.
            window.UIManager.SetHandler(uiHandler);

            // The window joins the session's window list only after its UI manager has both a
            // command handler container and a handler.
            session1.Interaction.Windows.AddWindow(window);

            // The interface control is obtained from the UIHandler and passed into the binder.
            var windowInterfaceControl = uiHandler.GetWindowInterfaceControl();
            var ribbonButtonManager = _ribbonButtonManagerFactory.Create(commandHandlerContainer);

            return new WindowBinder(
                window, projectBinder, documentWindow, binderResolver, commandHandlerContainer, ribbonButtonManager, windowInterfaceControl, slideInterfaceModel, uiHandler, _topLevelExceptionHandler);
        }
    }
}
