using Dratanor.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Oak.Composition;
using Dratanor.Oak.Composition.Initialization;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Adapters;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.StateMachine;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Office;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.PowerPoint.Augmentation.Services;
using Dratanor.StateMachine;
using SimpleInjector;
using System;
using System.Threading;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Composition
{
    /// <summary>
    /// Registers the PowerPoint side of the add-in: the PowerPoint wrapper, the ribbon and its
    /// handler, the output adapter and the binders it builds per presentation and window. It runs
    /// after the default registrator, so the core services are already in the container.
    /// </summary>
    public sealed class PowerPointCompositionRegistrator : ICompositionRegistrator
    {
        /// <summary>
        /// The container registered into; the add-in takes the PowerPoint wrapper from it to start
        /// it over the host's Application object.
        /// </summary>
        public Container Container { get; private set; }

        private readonly SynchronizationContext _synchronizationContext;

        /// <summary>
        /// The synchronization context is that of the add-in's UI thread, which ribbon calls are
        /// moved onto.
        /// </summary>
        public PowerPointCompositionRegistrator(SynchronizationContext synchronizationContext)
        {
            _synchronizationContext = synchronizationContext ?? throw new ArgumentNullException(nameof(synchronizationContext));
        }

        public void Register(Container container, IStartupConfiguration configuration)
        {
            Container = container;

            // One wrapper, one ribbon and one adapter serve every interface they implement.
            var application = Lifestyle.Singleton.CreateRegistration<Dratanor.PowerPoint.Augmentation.Application>(container);
            container.AddRegistration<Dratanor.PowerPoint.Augmentation.Application>(application);
            container.AddRegistration<IApplication>(application);

            var ribbon = Lifestyle.Singleton.CreateRegistration<Dratanor.Office.Ribbon>(container);
            container.AddRegistration<Dratanor.Office.Ribbon>(ribbon);
            container.AddRegistration<IRibbon>(ribbon);

            var adapter = Lifestyle.Singleton.CreateRegistration<PowerPointAdapter>(container);
            container.AddRegistration<PowerPointAdapter>(adapter);
            container.AddRegistration<IPowerPointAdapter>(adapter);
            container.AddRegistration<IOutputAdapter>(adapter);
            container.AddRegistration<ISessionBinderResolver>(adapter);

            var sessionBinders = Lifestyle.Singleton.CreateRegistration<SessionBinderManager>(container);
            container.AddRegistration<ISessionBinderManager>(sessionBinders);
            container.AddRegistration<IWindowBinderManager>(sessionBinders);

            container.Register<ICoreInitializer, PowerPointInitializer>(Lifestyle.Singleton);
            // The ribbon calls back through the handler that moves each call onto the add-in's
            // thread, which hands it to the PowerPoint command handler.
            container.RegisterInstance(_synchronizationContext);
            container.Register<Dratanor.Office.Augmentation.IRibbonHandler, PowerPointCommandHandler>(Lifestyle.Singleton);
            container.Register<IRibbonHandler, SyncContextPowerPointRibbonHandler>(Lifestyle.Singleton);
            container.Register<Dratanor.Office.Extensibility.IRibbonStructure, PowerPointRibbonStructure>(Lifestyle.Singleton);
            container.Register<IRibbonHub, RibbonHub>(Lifestyle.Singleton);
            container.Register<IFallbackRibbonButtonManager, FallbackRibbonButtonManager>(Lifestyle.Singleton);
            container.Register<IRibbonButtonManagerFactory, RibbonButtonManagerFactory>(Lifestyle.Singleton);
            // The ribbon's structure and its button managers take every button, toggle, commandless button
            // and repurposed built-in command factory of the adapter.
            var adapterAssembly = typeof(PowerPointAdapter).Assembly;
            container.Collection.Register<IRibbonButtonFactory>(adapterAssembly);
            container.Collection.Register<IRibbonToggleButtonFactory>(adapterAssembly);
            container.Collection.Register<IRibbonCommandlessButtonFactory>(adapterAssembly);
            container.Collection.Register<Behavior.Repurposing.IPowerPointRepurposedCommandHandlerFactory>(adapterAssembly);
            container.Register<Extensibility.IExtensibilityElementFactory, Extensibility.ExtensibilityElementFactory>(Lifestyle.Singleton);
            // The ids of the ribbon's elements and buttons, made from their factories' type names.
            container.Register<Extensibility.IElementIdProvider<Extensibility.IIdentifiableElementFactory>, Extensibility.ElementIdProvider>(Lifestyle.Singleton);
            container.Register<IRibbonButtonIdProvider<IRibbonButtonId>, RibbonButtonIdProvider>(Lifestyle.Singleton);
            container.Register<Dratanor.Office.Extensibility.IContextMenusExtension, Extensibility.ContextMenus.PowerPointContextMenuExtension>(Lifestyle.Singleton);
            container.Register<IRepurposedCommandCancellation, RepurposedCommandCancellation>(Lifestyle.Singleton);

            // The application state (licence, version, user guide): its machine hands each effect to
            // the handler registered for the effect's type (the default registrator registers them),
            // found through the dependency factory.
            container.Register<IApplicationStateManager, ApplicationStateManager>(Lifestyle.Singleton);
            container.Register<IStateMachineEffectHandler<ApplicationState>, ApplicationStateEffectHandler>(Lifestyle.Singleton);
            container.RegisterInstance<Oak.Core.Resources.IDependencyFactory>(new DependencyFactory(container));

            if (configuration.IsEnabled("MetricsTracking"))
                container.Register<IMetricsTracker, ApiMetricsTracker>(Lifestyle.Singleton);
            else
                container.Register<IMetricsTracker, EmptyMetricsTracker>(Lifestyle.Singleton);
            container.RegisterDecorator<IMetricsTracker, TriggerMetricsTracker>(Lifestyle.Singleton);

            container.Register<IGlobalUIManager, PowerPointGlobalUIManager>(Lifestyle.Singleton);
            container.Register<ITopLevelExceptionHandler, PowerPointTopLevelExceptionHandler>(Lifestyle.Singleton);
            container.Register<ISynchronizationTimer, SynchronizationTimer>(Lifestyle.Singleton);
            container.Register<IMachineIdentification, FingerprintMachineIdentification>(Lifestyle.Singleton);

            container.Register<ISessionBinderFactory, SessionBinderFactory>(Lifestyle.Singleton);
            container.Register<IProjectInitializer, ProjectInitializer>(Lifestyle.Singleton);
            container.Register<ILegacyMigration, LegacyMigration>(Lifestyle.Singleton);
            container.Register<ISessionFontRepositoryFactory, PresentationSessionFontRepositoryFactory>(Lifestyle.Singleton);
            container.Register<IBinderSuspensionService, BinderSuspensionService>(Lifestyle.Singleton);
            container.Register<IPresentationWriteBufferFactory, PresentationWriteBufferFactory>(Lifestyle.Singleton);
            container.Register<IPageBinderFactory, PageBinderFactory>(Lifestyle.Singleton);
            container.Register<IPageObjectBinderFactory, PageObjectBinderFactory>(Lifestyle.Singleton);
            container.Register<IPageSettingsFactory, PageSettingsFactory>(Lifestyle.Singleton);
            container.Register<IPageObjectTagSynchronizerFactory, PageObjectTagSynchronizerFactory>(Lifestyle.Singleton);
            container.Register<IErrorPageObjectFactory, ErrorPageObjectFactory>(Lifestyle.Singleton);

            // Page objects are drawn onto their shapes as SVG, or EMF through GDI where PowerPoint
            // cannot show SVG.
            container.Register<IRenderPipelineConfiguration, RenderPipelineConfiguration>(Lifestyle.Singleton);
            container.Register<IPowerPointGraphics, ConfigurablePowerPointGraphics>(Lifestyle.Singleton);
            container.Register<GdiGraphicsRenderer>(Lifestyle.Singleton);
            container.Register<IGdiElementsRenderer, GdiGraphicsConfigurableRenderer>(Lifestyle.Singleton);
            container.Register<SvgElementsRenderer>(Lifestyle.Singleton);
            container.Register<ISvgFontNameGenerator, SvgFontNameGenerator>(Lifestyle.Singleton);
            container.Register<ISvgElementsRenderer, SvgConfigurableElementsRenderer>(Lifestyle.Singleton);
            container.Register<Oak.UI.IPageBoundsRoundingLayout, ConfigurablePageBoundsRoundingLayout>(Lifestyle.Singleton);
            container.Register<IProjectBinderFactory, ProjectBinderFactory>(Lifestyle.Singleton);
            container.Register<IShapePageObjectInfoFactory, ShapePageObjectInfoFactory>(Lifestyle.Singleton);
            container.Register<ITagSynchronizerFactory, TagSynchronizerFactory>(Lifestyle.Singleton);
            container.Register<ITagSerializer, TagSerializer>(Lifestyle.Singleton);
            container.Register<IOperatingProcedure, OperatingProcedure>(Lifestyle.Singleton);
            container.Register<IProjectLocationResolverFactory, PowerPointFileLocationResolverFactory>(Lifestyle.Singleton);

            // Window binders live in the scope that the scoped factory opens for each document
            // window, beside the session, binder and window it puts there.
            container.Register<IWindowBinderFactory, ScopedWindowBinderFactory>(Lifestyle.Singleton);
            container.Register<IWindowBinder, WindowBinder>(Lifestyle.Scoped);
            container.Register<IUIHandlerFactory, UIHandlerFactory>(Lifestyle.Scoped);
            RegisterWindowScope(container);

            // Export and mail: copies saved as presentation or PDF, baked on request.
            container.Register<IPresentationExport, PresentationExport>(Lifestyle.Singleton);
            container.Register<IExportFileFactory, ExportFileFactory>(Lifestyle.Singleton);
            container.Register<IExportErrorHandler, ExportErrorHandler>(Lifestyle.Singleton);
            container.Register<IBakingOven, BakingOven>(Lifestyle.Singleton);
            container.Register<IEmailGenerator, OutlookEmailGenerator>(Lifestyle.Singleton);

            // What the adapter's own command handlers take: a host chart's conversion, the agenda slide's layout.
            container.Register<ChartConverters.IChartConverter, ChartConverters.ChartConverter>(Lifestyle.Scoped);
            container.Register<Utilities.ICustomLayoutFinder, Utilities.CustomLayoutFinder>(Lifestyle.Singleton);

            // The adapter's own serializers (PowerPointTypeModelProvider's SerializationPackage) are in the core's type
            // model already: DratanorTypeModelRegistrator registers every serializer of the one assembly, and a second
            // registration of the same serializer throws, so the decorator is not registered.

            container.RegisterInstance<IClipboardConfiguration>(new ClipboardConfiguration(configuration.IsEnabled("Charts")));
            container.Register<IPasteServiceConfiguration, PasteServiceConfiguration>(Lifestyle.Singleton);
            // The clipboard service (the session manager hands it to each session's paste) over the clipboard hook,
            // which its preload connects.
            container.Register<IClipboardHookObservable, ClipboardHookObservable>(Lifestyle.Singleton);
            container.Register<IClipboardHook, ClipboardHook>(Lifestyle.Singleton);
            container.Collection.Append<Dratanor.Library.IPreloadable, ClipboardHook>(Lifestyle.Singleton);
            container.Register<IClipboardService, ClipboardService>(Lifestyle.Singleton);
            container.Register<PowerPointRibbonConfiguration>(Lifestyle.Singleton);
        }

        /// <summary>
        /// The services of one document window, resolved in the scope that ScopedWindowBinderFactory
        /// opens for it: the items it sets there (session, project binder, document window, location
        /// resolver, native finder, page name service), and what the window's binder, command
        /// container, interface handler and overlay are built over.
        /// </summary>
        private static void RegisterWindowScope(Container container)
        {
            RegisterScopeItem<ISession>(container);
            RegisterScopeItem<IProjectBinder>(container);
            RegisterScopeItem<IDocumentWindow>(container);
            RegisterScopeItem<Oak.Core.Storage.IProjectLocationResolver>(container);
            RegisterScopeItem<INativeFinder>(container);
            RegisterScopeItem<Oak.Core.DocumentModel.IPageNameService>(container);

            // The session's pipeline, result inspector and history, and the window's own UI manager
            // with its selection and highlight pipelines over them.
            container.Register<Oak.Core.Processes.IProjectPipeline>(() => container.GetInstance<ISession>().Pipeline, Lifestyle.Scoped);
            container.Register<Oak.Core.Processes.IResultInspector>(() => container.GetInstance<ISession>().ResultInspector, Lifestyle.Scoped);
            container.Register<Dratanor.History.HistoryStack>(() => container.GetInstance<ISession>().History, Lifestyle.Scoped);
            container.Register<IUIManager>(() => container.GetInstance<IUIManagerFactory>().Create(container.GetInstance<ISession>()), Lifestyle.Scoped);
            container.Register<Oak.Core.Processes.Selection.ISelectionPipeline>(() => container.GetInstance<IUIManager>().SelectionPipeline, Lifestyle.Scoped);
            container.Register<Oak.Core.Processes.Highlighting.IHighlightPipeline>(() => container.GetInstance<IUIManager>().HighlightPipeline, Lifestyle.Scoped);
            container.Register<IWindow, Window>(Lifestyle.Scoped);
            // The session's data services, their requests and its fonts.
            container.Register<Oak.Core.DataServiceManagement.IDataServiceRepository>(() => container.GetInstance<ISession>().DataServiceRepository, Lifestyle.Scoped);
            container.Register<Oak.Core.DataServiceManagement.IDataRequestService>(() => container.GetInstance<ISession>().DataRequestService, Lifestyle.Scoped);
            container.Register<Oak.Core.Resources.ISessionFontRepository>(() => container.GetInstance<ISession>().Fonts, Lifestyle.Scoped);
            // The language of the window's presentation, which new charts, tables and Gantt charts take.
            container.Register<Oak.Core.Services.ILanguageProvider, PresentationLanguageProvider>(Lifestyle.Scoped);
            container.Register<Oak.Core.Resources.IScopedDependencyFactory, ScopedDependencyFactory>(Lifestyle.Scoped);

            // The window's slide interface (the grunt tools need their licence capability, PowerTools,
            // as LicenseCapabilityEvaluatorFactory's grunt tools evaluator reads it), its
            // command container (each command passed through the dispatcher) and the ribbon buttons
            // bound to that container.
            container.Register<ISlideInterfaceModel>(() => new SlideInterfaceModel(
                container.GetInstance<IDocumentWindow>(),
                container.GetInstance<Oak.Core.Processes.Selection.ISelectionPipeline>(),
                container.GetInstance<Oak.Core.Configuration.IConfiguration>(),
                new Oak.Core.Behavior.Evaluators.LicenseCapabilityEvaluator(container.GetInstance<IApplicationStateManager>(), Dratanor.WebApi.Models.LicenseCapability.PowerTools)), Lifestyle.Scoped);
            container.Register<IStatefulCommandHandlerContainerFactory, StatefulCommandHandlerContainerFactory>(Lifestyle.Scoped);
            // The window's evaluators that the generated evaluator resolvers take.
            container.Register<Oak.Core.Behavior.ICanPasteEvaluator, CanPasteEvaluator>(Lifestyle.Scoped);
            container.Register<Oak.Core.Behavior.ISlotPositionsAvailableEvaluator, SlotPositionsAvailableEvaluator>(Lifestyle.Scoped);
            container.Register<Oak.Core.Evaluators.ICanGotoPageEvaluator, GotoSlideEvaluator>(Lifestyle.Scoped);
            container.Register<Oak.Core.Evaluators.IDocumentIsEditableEvaluator>(() => new PresentationIsEditableEvaluator(container.GetInstance<IDocumentWindow>().Presentation), Lifestyle.Scoped);
            container.RegisterDecorator<IStatefulCommandHandlerContainerFactory, DispatcherStatefulCommandHandlerContainerFactory>(Lifestyle.Scoped);
            container.Register<Oak.Core.Behavior.IStatefulCommandHandlerContainer>(() => container.GetInstance<IStatefulCommandHandlerContainerFactory>().Create(), Lifestyle.Scoped);
            container.Register<IRibbonButtonManager>(() => container.GetInstance<IRibbonButtonManagerFactory>().Create(container.GetInstance<Oak.Core.Behavior.IStatefulCommandHandlerContainer>()), Lifestyle.Scoped);

            // The interface: the handler the window's factory makes, and the overlay beside it, with
            // the operation table over both.
            container.Register<IUIHandler>(() => container.GetInstance<IUIHandlerFactory>().Create(container.GetInstance<IWindow>()), Lifestyle.Scoped);
            container.Register<IOverlayUserInterface, OverlayUserInterface>(Lifestyle.Scoped);
            // The window's colour swatches and colour schemes (the view model factories and the page
            // object control handlers take them), made as UIHandlerFactory makes them.
            container.Register<Oak.Core.Theming.IColorSwatchSourceFactory>(() => new Oak.Core.Theming.ColorSwatchSourceFactory(
                container.GetInstance<IWindow>(),
                container.GetInstance<Oak.Core.Configuration.IConfiguration>(),
                new V2.Theming.PowerPointRecentColorCollection(container.GetInstance<IDocumentWindow>()),
                container.GetInstance<Oak.Core.Theming.IThemeColorVariationGenerator>()), Lifestyle.Scoped);
            container.Register<Oak.Core.Theming.IColorSchemeResolverFactory, Oak.Core.Theming.ColorSchemeResolverFactory>(Lifestyle.Scoped);
            // The colour swatches the data sheet editor's handlers make for the window (over the document window's recent colours).
            container.Register<Oak.Core.Theming.IContextColorSwatchSourceFactory, Behavior.ContextColorSwatchSourceFactory>(Lifestyle.Scoped);
            // The cell toolbox and the mouse service the overlay and its slide interface take.
            container.Register<Oak.UI.Gizmos.ICellToolboxProducer, Oak.UI.Gizmos.CellToolboxProducer>(Lifestyle.Scoped);
            container.Register<UI.Interaction.IMouseService, UI.Interaction.MouseService>(Lifestyle.Scoped);
            container.Register<Oak.UI.Behaviors.IVisualStateInfluencer, Oak.UI.Behaviors.VisualStateInfluencer>(Lifestyle.Scoped);
            container.Register<UI.IUIOperationHandlerConfigurationFactory, UI.UIOperationHandlerConfigurationFactory>(Lifestyle.Scoped);
            container.Register<Dratanor.UI.WindowOverlay.IOverlayWindowFactory, Dratanor.UI.WindowOverlay.OverlayWindowFactory>(Lifestyle.Singleton);
            container.Register<Oak.UI.Services.IWindowsNativeService, WindowsNativeService>(Lifestyle.Singleton);
            container.Register<INonBlockingDispatcher, NonBlockingDispatcher>(Lifestyle.Singleton);
            container.Register<IForceDropMenuAlignmentService, ForceDropMenuAlignmentService>(Lifestyle.Singleton);
            container.Register<Oak.Core.DataServiceManagement.IConnectedDataServiceRepository, Oak.Core.DataServiceManagement.ConnectedDataServiceRepository>(Lifestyle.Scoped);

            // Once the window's binder is built, its UI manager learns the window, command container
            // and handler, and the handler its operation table over the overlay.
            container.RegisterInitializer<WindowBinder>(windowBinder =>
            {
                var scope = Lifestyle.Scoped.GetCurrentScope(container);
                var uiManager = scope.GetInstance<IUIManager>();
                uiManager.SetWindow(windowBinder.Window);
                uiManager.SetCommandHandlerContainer(windowBinder.Commands);
                uiManager.SetHandler(windowBinder.UIHandler);
                (windowBinder.UIHandler as UIHandler)?.Load(windowBinder.Commands, scope.GetInstance<IOverlayUserInterface>());
            });
        }

        /// <summary>
        /// A service that the window's scope holds as an item, set by ScopedWindowBinderFactory.
        /// </summary>
        private static void RegisterScopeItem<TService>(Container container)
            where TService : class
        {
            container.Register<TService>(() => (TService)Lifestyle.Scoped.GetCurrentScope(container).GetItem(typeof(TService)), Lifestyle.Scoped);
        }
    }
}
