using Dratanor.Analytics;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Excel.Readers;
using Dratanor.Data.Excel.Services;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.IO.Clipboard.Excel;
using Dratanor.Data.IO.Clipboard.PowerPoint;
using Dratanor.Data.Parsing;
using Dratanor.Data.Readers.Clipboard;
using Dratanor.Data.Readers.SpreadsheetML;
using Dratanor.Excel.Augmentation;
using Dratanor.Excel.Augmentation.Session;
using Dratanor.Input;
using Dratanor.Library;
using Dratanor.Library.Clipboard;
using Dratanor.Library.Diagnostics;
using Dratanor.Library.Environment;
using Dratanor.Library.Identification;
using Dratanor.Library.IO;
using Dratanor.Library.Net;
using Dratanor.Library.Registry;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Library.Serializable.Storage.OneDrive;
using Dratanor.Licensing;
using Dratanor.Logging;
using Dratanor.Logging.Loggers;
using Dratanor.ManagedWin32;
using Dratanor.Office.Augmentation.Services;
using Dratanor.Office.Augmentation.Threading;
using Dratanor.Office.InteropServices;
using Dratanor.Oak.Composition.Decorators;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Data.Naming;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DataConnections.Establishment;
using Dratanor.Oak.Core.DataImport;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.Designs;
using Dratanor.Oak.Core.Dimensions;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Naming;
using Dratanor.Oak.Core.Filtering.Suggestors;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Labeling;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.NumberFormatting;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Templates;
using Dratanor.Oak.Core.Testing;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Upgrades;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.ContextMenus;
using Dratanor.Oak.UI.Gizmos;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.UI.Icons;
using Dratanor.Oak.UI.Notifications;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;
using Dratanor.PluginFramework;
using Dratanor.Serialization;
using Dratanor.WebApi;
using Grunt.OutputAdapters.PowerPoint.Templates;
using Grunt.ResourceTransformer;
using Grunt.ResourceTransformer.SharpVectors;
using Grunt.Sources.Excel;
using SimpleInjector;
using SimpleInjector.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Reactive.Concurrency;

namespace Dratanor.Oak.Composition
{
  /// <summary>
  /// Registers every service of the add-in in one SimpleInjector container. Feature flags from the
  /// startup configuration pick between implementations or add decorators. SimpleInjector needs all
  /// registrations in place before the first resolve, so everything here runs in one pass before
  /// the container is used.
  /// </summary>
  public sealed class DefaultCompositionRegistrator : ICompositionRegistrator
  {
    #region Fields

    private readonly IScheduler _dispatcherScheduler;

    #endregion Fields

    #region Construction

    /// <summary>
    /// The scheduler is passed in rather than created here because it has to be the dispatcher
    /// scheduler of the UI thread that builds this object. Register puts it in the container as a
    /// fixed instance.
    /// </summary>
    public DefaultCompositionRegistrator(IScheduler dispatcherScheduler)
    {
      // A null scheduler fails here, at once, instead of when some service first asks the
      // container for IScheduler.
      if (dispatcherScheduler == null) throw new ArgumentNullException(nameof(dispatcherScheduler));

      _dispatcherScheduler = dispatcherScheduler;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Each type that implements IInjectableViewModel gets two registrations. The first is under
    /// its matching interface, when one exists. The second is under its own concrete type, so that
    /// factories can resolve either one.
    /// </summary>
    private static void RegisterViewModelComponents(
      global::SimpleInjector.Container container)
    {
      container.Register<IViewModelFactory, ViewModelFactory>(Lifestyle.Scoped);

      // Register all implementations of IInjectableViewModel (by the convention of "IX, X").

      var viewModelTypes = container.GetTypesToRegister(
        typeof(IInjectableViewModel), new List<Assembly> { typeof(UiDependencyPreloader).Assembly });

      foreach (var viewModelType in viewModelTypes)
      {
        // The matching interface is found by name alone: for a type X it is the interface named
        // "IX". For example, FooViewModel matches IFooViewModel. A type with no such interface is
        // still registered under its concrete type.
        var interceptTypeToClose = viewModelType.GetInterfaces()
          .Where((i) => i.Name == "I" + viewModelType.Name).FirstOrDefault();

        // This registration is transient, so each resolve returns a new view model. Resolving
        // through the interface and through the concrete type therefore never yields the same
        // object.
        if (interceptTypeToClose != null)
          container.Register(interceptTypeToClose, viewModelType, Lifestyle.Transient);

        var registration = Lifestyle.Transient.CreateRegistration(
          viewModelType, container);

        // SimpleInjector's verification warns about transient components that implement
        // IDisposable, because the container never disposes them. The warning is turned off here
        // because the application disposes view models itself. Anything that creates a view model
        // must dispose it.
        registration.SuppressDiagnosticWarning(
          global::SimpleInjector.Diagnostics.DiagnosticType.DisposableTransientComponent,
          "Handled by application code");

        container.AddRegistration(viewModelType, registration);
      }

      container.Register<IToolboxDoubleControlContext, ToolboxDoubleControlContext>(Lifestyle.Transient);
    }

    /// <summary>
    /// These Excel session resolvers are all singletons. One bootstrapper and one set of resolvers
    /// are shared by every import session.
    /// </summary>
    private void RegisterWorkbookSessionResolvers(Container container)
    {
      container.Register<INewProcessExcelSessionResolver, NewProcessSessionResolver>(Lifestyle.Singleton);
      container.Register<IExistingExcelSessionResolver, ExcelProcessSessionResolver>(Lifestyle.Singleton);
      container.Register<IExcelImportSessionWorkbookResolverFactory, ExcelImportSessionWorkbookResolverFactory>(Lifestyle.Singleton);
    }

    /// <summary>
    /// The order of registrations matters in three ways. Decorators wrap in the order they are
    /// registered, with the last one outermost. A later plain Register for the same service would
    /// throw, because overriding is off by default. The lambda registrations only resolve their
    /// dependencies when first requested, so those dependencies may be registered further down.
    /// </summary>
    public void Register(Container container, IStartupConfiguration configuration)
    {
      container.Register<Core.Configuration.IConfiguration, MainConfiguration>(Lifestyle.Singleton);
      // The composition's switch set (the paste service's and the ribbon's configurations read it), each switch
      // read by its name from the startup configuration.
      container.RegisterInstance<Composition.IConfiguration>(new StartupSwitchConfiguration(configuration));

      // Register both the consumer and provider interfaces here so that the singleton instance
      // is always the same.

      container.Register<IRuntimeConfiguration, RuntimeConfiguration>(Lifestyle.Singleton);
      // Because RuntimeConfiguration is registered under two interfaces, SimpleInjector creates
      // one instance per interface. The comment above describes the intent of sharing, but the
      // shown code does not prove that both interfaces get the same object.
      container.Register<IRuntimeConfigurationSource, RuntimeConfiguration>(Lifestyle.Singleton);
      // RuntimeConfiguration is also added to the IPreloadable collection, so that whatever walks
      // that collection loads it early. FileService joins the same collection further down.
      container.Collection.Append<IPreloadable, RuntimeConfiguration>(Lifestyle.Singleton);

      container.Register<IAgendaPreferenceConfiguration, AgendaPreferenceContainer>(Lifestyle.Singleton);
      container.Register<IPlotPreferenceConfiguration, PlotPreferenceContainer>(Lifestyle.Singleton);
      container.Register<IGanttPreferenceConfiguration, GanttPreferenceContainer>(Lifestyle.Singleton);
      container.Register<IVisualGridPreferenceContainer, VisualGridPreferenceContainer>(Lifestyle.Singleton);

      container.Register<IVisualGridPreferencesApplicator, VisualGridPreferencesApplicator>(Lifestyle.Singleton);

      // The customer flag adds a decorator around the default plot preferences. It does not
      // replace them, so anything the decorator does not override still comes from
      // PlotPreferenceContainer.
      if (configuration.IsEnabled("Customer_Zalvaro"))
        container.RegisterDecorator<IPlotPreferenceConfiguration, ZalvaroPlotPreferenceContainer>(Lifestyle.Singleton);

      // Register application-wide plugins.
      var pluginManager = new PluginManager();
      // Plugins have to be loaded before the Get calls below. Those calls take the plugin types
      // found here, and the collections they fill are fixed once registered.
      pluginManager.Load();

      // Add plugin implementations of IFilterSuggestor to the application wide collection.
      var filterSuggestorTypes = pluginManager.Get<IFilterSuggestor>();
      // If no plugin supplies an IFilterSuggestor, the collection is simply registered empty.
      // Resolving it then gives an empty sequence, not an error.
      container.Collection.Register<IFilterSuggestor>(filterSuggestorTypes, Lifestyle.Scoped);

      container.Register<ISyntaxFilterSuggestorContainer, SyntaxFilterSuggestorContainer>(Lifestyle.Scoped);

      // Add plugin implementations of IDependencyPreloader to the application wide collection.
      var dependencyPreloaderTypes = pluginManager.Get<IDependencyPreloader>();
      // Preloaders are built directly with Activator, outside the container. Each plugin type
      // therefore needs a public parameterless constructor and gets no injection. Select is lazy,
      // so the instances are only created when the sequence is enumerated.
      var dependencyPreloaderItems = dependencyPreloaderTypes.Select((x) => (IDependencyPreloader)Activator.CreateInstance(x));
      container.Collection.Register<IDependencyPreloader>(dependencyPreloaderItems);

      container.Register<IApplicationRoot, ApplicationRoot>(Lifestyle.Singleton);
      container.Register<IDateTimeProvider, DateTimeProvider>(Lifestyle.Singleton);

      // The test host wraps the real ApplicationRoot in a decorator instead of replacing it, so
      // the normal root still runs inside.
      if (configuration.IsEnabled("IntegrationTestHost"))
        container.RegisterDecorator<IApplicationRoot, IntegrationTestApplicationRoot>(Lifestyle.Singleton);

      container.Register<IKeyHandler, TemporaryKeyHandler>(Lifestyle.Scoped);

      // Only one ILog is ever registered. LogErrorsToWeb is checked first, so it wins even on the
      // integration test host.
      container.Register<LogAuthenticationState>(Lifestyle.Singleton);
      if (configuration.IsEnabled("LogErrorsToWeb"))
        container.Register<ILog, WebLog>(Lifestyle.Singleton);
      else if (configuration.IsEnabled("IntegrationTestHost"))
        container.Register<ILog, IntegrationTestLog>(Lifestyle.Singleton);
      else
        container.Register<ILog, DebugLog>(Lifestyle.Singleton);

      // The background-logging decorator wraps whichever ILog was chosen above. It must come after
      // that choice, because a decorator needs a registration to wrap.
      container.RegisterDecorator<ILog, CultureIndepententBackgroundLog>(Lifestyle.Singleton);
      container.Register<ILogger, ApplicationLogger>(Lifestyle.Singleton);

      // Environment-related items.
      container.Register<IRegistry, SystemRegistry>(Lifestyle.Singleton);

      if (configuration.IsEnabled("IntegrationTestHost"))
        container.Register<IKeyValueStore, IntegrationTestKeyValueStore>(Lifestyle.Singleton);
      else
        container.Register<IKeyValueStore, RegistryKeyValueStore>(Lifestyle.Singleton);

      // The checks run in a fixed order: DebugEnvironment first, then the registry-backed
      // environment.
      if (configuration.IsEnabled("DebugEnvironment"))
        container.Register<IEnvironment, DebugEnvironment>(Lifestyle.Singleton);
      else
      {
        // The version is read once, here, from the executing assembly. It is captured by the
        // lambda, so every caller sees the same value.
        var version = Assembly.GetExecutingAssembly().GetName().Version;
        // The registry-backed environment is built lazily on its first resolve. Because it
        // resolves IRegistry from the container at that point, IRegistry has to be registered in
        // the same container.
        container.Register<IEnvironment>(() => RegistryEnvironment.Load(version, container.GetInstance<IRegistry>()), Lifestyle.Singleton);
      }

      // UI behavior-related items.
      // This random id transformer approach was added so that a newly created pane for data filtering doesn't
      // get positioned in the same place that a previously closed one was positioned.
      // Thus the positioning state gets saved in the document file, but "forgotten" when a new pane is created.

      if (configuration.IsEnabled("AlwaysNewUIWindows"))
        container.Register<IUiOperationIdTransformer, RandomIdTransformer>(Lifestyle.Singleton);
      else
        container.Register<IUiOperationIdTransformer, PassThroughIdTransformer>(Lifestyle.Singleton);

      // Register data service factories. The Excel data service factory reads the SpreadsheetML
      // that the clipboard holds, and otherwise the workbook through interop.

      container.Register<IExcelDataServiceFactory, ExcelDataServiceFactory>(Lifestyle.Singleton);

      container.Register<IClipboard, ClipboardShim>(Lifestyle.Singleton);
      container.Register<IExcelXmlSpreadsheetClipboardDataParser, ExcelXmlSpreadsheetClipboardDataParser>(Lifestyle.Singleton);
      container.Register<IPpTableClipboardDataParser, PpTableClipboardDataParser>(Lifestyle.Singleton);
      container.Register<IExcelClipboardReader, ExcelClipboardReader>(Lifestyle.Singleton);
      container.Register<IExcelFileTypeValidator, ExcelFileTypeValidator>(Lifestyle.Singleton);
      container.Register<IClipboardDataService, ClipboardDataService>(Lifestyle.Singleton);
      container.Register<IExcelAddressResolver, ExcelAddressResolver>(Lifestyle.Singleton);

      container.Register<IMouseCaptureServiceFactory, MouseCaptureServiceFactory>(Lifestyle.Singleton);

      // The shared dispatcher scheduler is registered as an instance. Every service that takes
      // IScheduler is handed this object, and the container does not create one.
      container.RegisterInstance<IScheduler>(_dispatcherScheduler);

      container.Register<IHotkeyListener, HotkeyListener>(Lifestyle.Singleton);
      container.Register<Dratanor.Office.Augmentation.HotkeyCommandListener>(Lifestyle.Singleton);
      // The hotkeys that stand for the host's Undo and Redo (012's Application watches both through the office
      // command hub, which hears them from the hotkey command listener).
      container.Collection.Register<Dratanor.Office.Augmentation.IHotkeyCommand>(new Dratanor.Office.Augmentation.IHotkeyCommand[]
      {
        new Dratanor.Office.Augmentation.HotkeyRepurposedCommand(Dratanor.Office.Primitives.RepurposedCommandID.Undo, Dratanor.Input.ModifierKey.Ctrl + System.Windows.Input.Key.Z),
        new Dratanor.Office.Augmentation.HotkeyRepurposedCommand(Dratanor.Office.Primitives.RepurposedCommandID.Redo, Dratanor.Input.ModifierKey.Ctrl + System.Windows.Input.Key.Y)
      });

      container.Register<IExcelRangeResolver, ExcelRangeResolver>(Lifestyle.Singleton);
      container.Register<Dratanor.Excel.Augmentation.Services.IExcelRangeService, ExcelRangeService>(Lifestyle.Singleton);
      container.Register<IRangeValidator, DefaultRangeValidator>(Lifestyle.Singleton);
      container.Register<IExcelNumberFormatParser, ExcelNumberFormatParser>(Lifestyle.Singleton);
      container.Register<ISpreadsheetMLTableReader, SpreadsheetMLTableReader>(Lifestyle.Singleton);
      container.Register<ISpreadsheetMLReader, SpreadsheetMLReader>(Lifestyle.Singleton);
      container.Register<IDrawingMLTableReader, DrawingMLTableReader>(Lifestyle.Singleton);
      container.Register<IDrawingMLReader, DrawingMLReader>(Lifestyle.Singleton);
      container.Register<IAsyncExcelDataImporter, AsyncExcelDataImporter>(Lifestyle.Singleton);

      // Custom 'IMessageFilter's register and unregister via OleMessageFilterRegistrator.
      container.Register<IOleMessageFilterRegistrator, OleMessageFilterRegistrator>(Lifestyle.Singleton);
      container.Register<IOleMessageFilterFactory, OleMessageFilterFactory>(Lifestyle.Singleton);

      // Don't abort automatically.
      container.Register<IServerBusyHandler, NaiveServerBusyRetryHandler>(Lifestyle.Singleton);

      container.Register<IExcelImporter, ExcelImporter>(Lifestyle.Singleton);
      container.Register<IExcelDataFetcher, ExcelDataFetcher>(Lifestyle.Singleton);
      container.Register<Core.DataImport.IExcelScheduler, Core.DataImport.PassThroughExcelScheduler>(Lifestyle.Singleton);
      container.Register<IExcelImportSessionFactory, ExcelImportSessionFactory>(Lifestyle.Singleton);

      container.Register<IFileSystemWatcherFactory, FileSystemWatcherFactory>(Lifestyle.Singleton);
      container.Register<IFileChangeWatcher, ExcelFileChangeWatcher>(Lifestyle.Singleton);

      container.Register<IExcelReader, ExcelReader>(Lifestyle.Singleton);

      container.Register<IExcelDataReader, DefaultExcelDataReader>(Lifestyle.Singleton);
      // The reader of whole requests (one workbook, several ranges) that the Excel data importer takes.
      container.Register<global::Dratanor.Data.Readers.Excel.IExcelDataReader, Core.DataImport.ExcelImportSessionDataReader>(Lifestyle.Singleton);
      container.Register<IExcelDataReaderResolver, StrategicExcelDataReaderResolver>(Lifestyle.Singleton);
      container.Register<Core.DataConnections.Establishment.IExcelWorkbookConnector, Core.DataConnections.Establishment.ExcelWorkbookConnector>(Lifestyle.Scoped);
      container.Register<IExcelPropertyReader, ExcelPropertyReader>(Lifestyle.Singleton);
      container.Register<global::Grunt.Sources.Excel.IExcelWriter, global::Grunt.Sources.Excel.ExcelWriter>(Lifestyle.Singleton);
      container.Register<global::Grunt.Sources.Excel.IRangeService, global::Grunt.Sources.Excel.RangeService>(Lifestyle.Singleton);
      container.Register<global::Grunt.Sources.Excel.IExcelApplicationExecutionManager, global::Grunt.Sources.Excel.ExcelApplicationExecutionManager>(Lifestyle.Singleton);
      container.Register<Dratanor.Data.Excel.Reading.IExcelRangeStyleReader, Dratanor.Data.Excel.Reading.ExcelRangeStyleReader>(Lifestyle.Singleton);
      container.Register<IExcelDataParser, ExcelDataParser>(Lifestyle.Singleton);
      container.Register<Dratanor.Data.Excel.IExcelRangeService, Dratanor.Excel.Services.ExcelInteropRangeService>(Lifestyle.Singleton);

      container.Register<IOsProcessManager, OsProcessManager>(Lifestyle.Singleton);

      container.Register<IOfficeExceptionHandler, LoggingOfficeExceptionHandler>(Lifestyle.Singleton);
      container.Register<Dratanor.Office.Augmentation.IBuildableThreadContextGateway, Dratanor.Office.Augmentation.BuildableThreadContextGateway>(Lifestyle.Singleton);
      container.Register<Dratanor.Office.IThreadContextGateway>(() => container.GetInstance<Dratanor.Office.Augmentation.IBuildableThreadContextGateway>(), Lifestyle.Singleton);
      container.Register<IWin32Api, Win32Api>(Lifestyle.Singleton);
      container.Register<Dratanor.Office.Augmentation.IOfficeCommandHub, Dratanor.Office.Augmentation.OfficeCommandHub>(Lifestyle.Singleton);

      // The two IWin32 interfaces live in different namespaces, so each needs its own full name
      // and its own shim.
      container.Register<Dratanor.Office.Augmentation.Services.IWin32, Dratanor.Office.Augmentation.Services.Win32Shim>(Lifestyle.Singleton);
      container.Register<Dratanor.ManagedWin32.IWin32, Dratanor.ManagedWin32.Win32Shim>(Lifestyle.Singleton);
      container.Register<Dratanor.ManagedWin32.IManagedWin32, Dratanor.ManagedWin32.ManagedWin32>(Lifestyle.Singleton);

      RegisterWorkbookSessionResolvers(container);

      // Identification service.
      container.Register<IGuidFactory, GuidFactory>(Lifestyle.Singleton);

      // Register environment.
      container.Register<ISystemEnvironment, EnvironmentShim>(Lifestyle.Singleton);

      // Serialization system: Register FileService as IFileService and as a preloadable singleton.
      container.Register<IFileService, FileService>(Lifestyle.Singleton);
      container.Collection.Append<IPreloadable, FileService>(Lifestyle.Singleton);

      // Serialization system: the type model of the serializable types, built from the type
      // analyzer, the IO factories and the serialization service over the model (as the core's
      // own registrator lists them).
      container.Register<Dratanor.Serialization.Resolvers.ITypeAnalyzer, GruntTypeAnalyser>(Lifestyle.Singleton);
      container.Register<TypeModel>(() => new TypeModel(container.GetInstance<Dratanor.Serialization.Resolvers.ITypeAnalyzer>()), Lifestyle.Singleton);
      container.Register<RootTypeModelProvider>(Lifestyle.Singleton);
      container.Collection.Register<IExternalTypeModelRegistration>(typeof(DratanorTypeModelRegistrator).Assembly);
      container.Register<DratanorTypeModelRegistrator>(Lifestyle.Singleton);
      container.Register<Dratanor.Serialization.ITypeModelProvider>(() => container.GetInstance<DratanorTypeModelRegistrator>(), Lifestyle.Singleton);
      container.Register<IIOFactorySelector, DratanorIOFactorySelector>(Lifestyle.Singleton);
      container.Register<ISerializationService, SerializationService>(Lifestyle.Singleton);

      container.Register<IComRelease, ComReleaseShim>(Lifestyle.Singleton);
      // The guard of the Excel wrappers, bound to the dispatcher of the thread that composes the add-in (its UI thread).
      container.Register<Dratanor.Office.IDispatcherGuard>(() => Dratanor.Office.DispatcherGuard.FromCurrentDispatcher(), Lifestyle.Singleton);

      // Serialization system: OneDrive.
      container.Register<IFileServiceCloudDirectoryFinder, FileServiceCloudDirectoryFinder>(Lifestyle.Singleton);
      container.Register<IOneDriveRegistryInfoFinder, OneDriveRegistryInfoFinder>(Lifestyle.Singleton);
      container.Register<IOneDriveSystemExplorer, OneDriveSystemExplorer>(Lifestyle.Singleton);

      // Each key type gets its own singleton generator built from that type's CreateUnique. Any
      // new key type used with IUniqueKeyGenerator needs its own registration here, or resolving
      // it fails.
      container.Register<IUniqueKeyGenerator<ValueAxisKey>>(
        () => UniqueKeyGenerator.Create(() => ValueAxisKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<DataServiceKey>>(
        () => UniqueKeyGenerator.Create(() => DataServiceKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<FilterKey>>(
        () => UniqueKeyGenerator.Create(() => FilterKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<PlotDefinitionKey>>(
        () => UniqueKeyGenerator.Create(() => PlotDefinitionKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<ModifierAuxiliaryKey>>(
        () => UniqueKeyGenerator.Create(() => ModifierAuxiliaryKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<Dratanor.Oak.Core.Modification.ModifierKey>>(
        () => UniqueKeyGenerator.Create(() => Dratanor.Oak.Core.Modification.ModifierKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<PageObjectKey>>(
        () => UniqueKeyGenerator.Create(() => PageObjectKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<TagKey>>(
        () => UniqueKeyGenerator.Create(() => TagKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<PageKey>>(
        () => UniqueKeyGenerator.Create(() => PageKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<DataDimensionKey>>(
        () => UniqueKeyGenerator.Create(() => DataDimensionKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<StructureDimensionKey>>(
        () => UniqueKeyGenerator.Create(() => StructureDimensionKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<Dratanor.Oak.Core.Modification.SeriesKey>>(
        () => UniqueKeyGenerator.Create(() => Dratanor.Oak.Core.Modification.SeriesKey.CreateUnique()), Lifestyle.Singleton);

      // Gantt Event.
      container.Register<IUniqueKeyGenerator<GanttProcessKey>>(
        () => UniqueKeyGenerator.Create(() => GanttProcessKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<GanttMilestoneKey>>(
        () => UniqueKeyGenerator.Create(() => GanttMilestoneKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<Dratanor.Oak.Core.DocumentModel.Keys.GanttBracketKey>>(
        () => UniqueKeyGenerator.Create(() => Dratanor.Oak.Core.DocumentModel.Keys.GanttBracketKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueKeyGenerator<GanttSwimlaneKey>>(
        () => UniqueKeyGenerator.Create(() => GanttSwimlaneKey.CreateUnique()), Lifestyle.Singleton);

      container.Register<IUniqueCloner<ValueAxisSettings>, ValueAxisUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<Tag>, TagUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<SeriesDefinition>, PlotSeriesCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<IModifierAuxiliary>, AuxiliaryUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<IPlotDefinition>, PlotDefinitionUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<IFilter>, FilterUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<System.Collections.Immutable.ImmutableArray<IFilter>>, FilterArrayUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<IModifier>, ModifierUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<ModifierCollection>, ModifierCollectionUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<ValueSource>, ValueSourceUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<IPageObject>, PageObjectUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<ChartSeriesDefinition>, ChartSeriesDefinitionCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<IAuxiliaryShape>, AuxiliaryShapeUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueKeyGenerator<AuxiliaryShapeKey>>(
        () => UniqueKeyGenerator.Create(() => AuxiliaryShapeKey.CreateUnique()), Lifestyle.Singleton);
      container.Register<IUniqueCloner<IStaticCustomizationTarget>, StaticCustomizationTargetUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<IStaticTableObjectStyle>, StaticTableObjectStyleCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<IStaticGanttObjectStyle>, StaticGanttObjectStyleCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<ChartCategoryStructure>, ChartCategoryStructureCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<GanttStructure>, GanttStructureUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<GanttColumn>, GanttColumnUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<GanttProcess>, GanttProcessUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<GanttActivity>, GanttActivityUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<GanttMilestone>, GanttMilestoneUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<IGanttMilestonePosition>, GanttMilestonePositionUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<GanttBracket>, GanttBracketUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<IGanttBracketPosition>, GanttBracketPositionUniqueCloner>(Lifestyle.Singleton);
      container.Register<IUniqueCloner<GanttSwimlane>, GanttSwimlaneUniqueCloner>(Lifestyle.Singleton);

      container.Register<ICustomizationDuplication, CustomizationDuplication>(Lifestyle.Singleton);

      container.Register<Dratanor.Elements.Text.ITextMeasurer, Dratanor.Elements.Text.DefaultTextMeasurer>(Lifestyle.Singleton);
      // SyntaxTreeRenderer is built by hand, not by auto-wiring. If its constructor changes, this
      // lambda has to change with it. IFlagRepository is registered just below, which is fine
      // because the lambda only runs on the first resolve. Numbers it formats through the static
      // FormattedNumberRenderer.
      container.Register<SyntaxTreeRenderer>(() => new SyntaxTreeRenderer(
        container.GetInstance<Dratanor.Elements.Text.ITextMeasurer>(),
        container.GetInstance<IFlagRepository>()), Lifestyle.Singleton);

      container.Register<IFontLoader, FontLoader>(Lifestyle.Singleton);

      container.Register<IFlagRepository, FlagRepository>(Lifestyle.Singleton);

      container.Register<IThumbnailGenerator, ThumbnailGenerator>(Lifestyle.Scoped);

      container.Register<IPlotDefinitionFactory, PlotDefinitionFactory>(Lifestyle.Singleton);

      container.Register<IDimensionNaming, DimensionNaming>(Lifestyle.Singleton);

      container.Register<IDataDimensionMetaDataProvider, DataDimensionMetaDataProvider>(Lifestyle.Scoped);

      container.Register<IColorEnvironment, ColorEnvironment>(Lifestyle.Singleton);
      // The theme colours' variations, which the project pipeline and the colour swatches take.
      container.Register<IThemeColorVariationGenerator, ThemeColorVariationGenerator>(Lifestyle.Singleton);

      container.Register<IColorSchemeLoader, LimitedColorSchemeLoader>(Lifestyle.Singleton);
      container.Register<DefaultColorSchemeResolver>(Lifestyle.Singleton);

      // Customer decorators are applied before the custom ones. So CustomColorSchemeLoader and
      // CustomDefaultColorSchemeResolver always end up outermost, over the Limited loader, over
      // any customer layer. If both customer flags are set, the DorbeNor layer wraps the Zalvaro
      // layer.
      if (configuration.IsEnabled("Customer_Zalvaro"))
      {
        container.RegisterDecorator<IColorSchemeLoader, ZalvaroColorSchemeLoader>(Lifestyle.Singleton);
      }

      if (configuration.IsEnabled("Customer_DorbeNor_Norway"))
      {
        container.RegisterDecorator<IColorSchemeLoader, DorbeNorNorwayColorSchemeLoader>(Lifestyle.Singleton);
      }

      container.RegisterDecorator<IColorSchemeLoader, CustomColorSchemeLoader>(Lifestyle.Singleton);
      // The resolvers are layered by hand in the same order, as the custom one takes the key of the scheme a customer
      // layer forces (Zalvaro's first when both flags are set), which no decorator registration can fill.
      container.Register<IDefaultColorSchemeResolver>(() =>
      {
        IDefaultColorSchemeResolver resolver = container.GetInstance<DefaultColorSchemeResolver>();
        ResourceItemKey? forcedSchemeId = null;
        if (configuration.IsEnabled("Customer_Zalvaro"))
        {
          resolver = new ZalvaroDefaultColorSchemeResolver(resolver);
          forcedSchemeId = ResourceItemKey.Create(ZalvaroColorSchemeLoader.DefaultSchemeId);
        }
        if (configuration.IsEnabled("Customer_DorbeNor_Norway"))
        {
          resolver = new DorbeNorNorwayDefaultColorSchemeResolver(resolver);
          forcedSchemeId ??= ResourceItemKey.Create(DorbeNorNorwayColorSchemeLoader.DefaultSchemeId);
        }
        return new CustomDefaultColorSchemeResolver(container.GetInstance<Core.Configuration.IConfiguration>(), resolver, forcedSchemeId);
      }, Lifestyle.Singleton);

      container.Register<IContextColorSchemeFactory, ContextColorSchemeFactory>(Lifestyle.Scoped);

      container.Register<IModifierUtilities, ModifierUtilities>(Lifestyle.Singleton);
      // What the modifier utilities hand on: the system's fonts (through the font loader) and the
      // date-time presets.
      container.Register<Core.Resources.IFontRepository, Core.Resources.FontRepository>(Lifestyle.Singleton);
      container.Register<IDateTimePresetContainer, DateTimePresetContainer>(Lifestyle.Singleton);

      // ProgressHandler is registered under two interfaces. The shown code does not make these
      // resolve to one shared instance.
      container.Register<IProgressRecorder, ProgressHandler>(Lifestyle.Singleton);
      container.Register<IProgressReporter, ProgressHandler>(Lifestyle.Singleton);

      container.Register<ISessionManager, SessionManager>(Lifestyle.Singleton);
      // What the session manager builds each session with: its UI managers, the data importers
      // and the fetchers of the data services.
      container.Register<IUIManagerFactory, UIManagerFactory>(Lifestyle.Singleton);
      container.Register<IDataImporterManager, DataImporterManager>(Lifestyle.Singleton);
      container.Register<IExcelDataImporter, ExcelDataImporter>(Lifestyle.Singleton);
      container.Collection.Append<IDataServiceFetcher, ExcelDataServiceFetcher>(Lifestyle.Singleton);
      container.Collection.Append<IDataServiceFetcher, SqlDataServiceFetcher>(Lifestyle.Singleton);
      container.Collection.Append<IDataServiceFetcher, JsonDataServiceFetcher>(Lifestyle.Singleton);
      // The calculation engine's broker stays out of the build; without it formulas are not calculated.
      container.Register<IDataBroker, DummyDataBroker>(Lifestyle.Singleton);

      container.Register<ITableObjectContextMenuItemsFactory, TableObjectContextMenuItemsFactory>(Lifestyle.Singleton);
      container.Register<IChartObjectContextMenuItemsFactory, ChartObjectContextMenuItemsFactory>(Lifestyle.Scoped);
      container.Register<IGanttObjectContextMenuItemsFactory, GanttObjectContextMenuItemsFactory>(Lifestyle.Scoped);

      container.Register<IModifierViewModelFactory, ModifierViewModelFactory>(Lifestyle.Scoped);
      container.Register<IFilterViewModelFactory, FilterViewModelFactory>(Lifestyle.Scoped);
      container.Register<IPlotDefinitionVIewModelFactory, PlotDefinitionViewModelFactory>(Lifestyle.Scoped);
      container.Register<IGaugeDefinitionViewModelFactory, GaugeDefinitionViewModelFactory>(Lifestyle.Singleton);
      container.Register<IEditorViewModelFactory, EditorViewModelFactory>(Lifestyle.Scoped);
      container.Register<IFilterDependencyResolver, FilterDependencyResolver>(Lifestyle.Scoped);
      container.Register<IFilterSuggestionFactory, FilterSuggestionRootSource>(Lifestyle.Scoped);
      container.Register<IFilterNaming, FilterNaming>(Lifestyle.Scoped);
      container.Register<IPlotDefinitionInspector, PlotDefinitionInspector>(Lifestyle.Scoped);
      container.Register<IPlotDefinitionNameResolver, PlotDefinitionNameResolver>(Lifestyle.Scoped);
      container.Register<IModifierNameResolver, ModifierNameResolver>(Lifestyle.Scoped);


      container.Register<IDesignFactory, DesignFactory>(Lifestyle.Singleton);
      container.Register<IProjectPipelineProcessFactory, ProjectPipelineProcessFactory>(Lifestyle.Singleton);
      container.Register<IProjectPipelineProcessFactory2, ProjectPipelineProcessFactory2>(Lifestyle.Singleton);

      // The IIOFactory singleton is taken from the selector's PageObjectDuplication property on
      // the first resolve. Whatever that property returns at that moment is kept for the rest of
      // the run.
      container.Register<IIOFactory>(() => container.GetInstance<IIOFactorySelector>().PageObjectDuplication, Lifestyle.Singleton);

      container.Register<Core.Decorators.IProxyConfiguration, Core.Decorators.DefaultProxyConfiguration>(Lifestyle.Singleton);
      container.Register<Core.Decorators.IHttpClientFactory, Core.Decorators.ProxyAwareHttpClientFactory>(Lifestyle.Singleton);
      container.Register<Core.Decorators.IWebApiClientFactory, Core.Decorators.WebApiClientFactory>(Lifestyle.Singleton);
      container.Register<IWebApiClient, Core.Decorators.WebApiClientProxy>(Lifestyle.Singleton);

      // The version-check decorator is added when CheckVersion is off. It wraps the client
      // registered above.
      if (!configuration.IsEnabled("CheckVersion"))
        container.RegisterDecorator<IWebApiClient, WebApiClientNoVersionDecorator>(Lifestyle.Singleton);

      // The chaos decorator is registered after the no-version one, so it is the outermost layer
      // when both are present.
      if (configuration.IsEnabled("ChaosMonkeyApi"))
        container.RegisterDecorator<IWebApiClient, WebApiClientChaosMonkeyDecorator>(Lifestyle.Singleton);

      // The licence is always verified for real: no setting swaps in a verification that accepts all.
      container.Register<Dratanor.Licensing.ILicenseVerification, LicenseVerification>(Lifestyle.Singleton);

      container.Register<IContextTemplatePreviewGeneratorFactory, ContextTemplatePreviewGeneratorFactory>(Lifestyle.Scoped);
      container.Collection.Append<ITemplatePreviewGenerator, PageObjectResourceDataTemplatePreviewGenerator>(Lifestyle.Scoped);
      container.Register<IProjectQueryService, ProjectQueryService>(Lifestyle.Scoped);
      container.Register<ITemplateSyncronizer, TemplateSyncronizer>(Lifestyle.Scoped);

      container.Register<ITemplateFilterService, FilteredTemplateLoader>(Lifestyle.Singleton);

      container.Register<ITemplateResolverContainer, TemplateResolverContainer>(Lifestyle.Singleton);
      container.Register<ITemplatePointerResolverContainer, TemplatePointerResolverContainer>(Lifestyle.Singleton);
      container.Collection.Append<ITemplatePointerResolver, LocalFolderGrxTemplatePointerResolver>(Lifestyle.Singleton);
      container.Collection.Append<ITemplateResolver, LocalGrxTemplateResolver>(Lifestyle.Singleton);

      container.Register<ITemplateInserterContainer, TemplateInserterContainer>(Lifestyle.Scoped);
      container.Collection.Append<ITemplateInserter, PageObjectResourceDataTemplateInserter>(Lifestyle.Scoped);

      container.Register<Core.Templates.ITemplateLoader, Core.Templates.TemplateLoader>(Lifestyle.Singleton);
      container.Register<XmlTemplateRepositoryFactory>(Lifestyle.Singleton);
      // The template repository is loaded through the factory on its first resolve. A failure in
      // Load therefore shows up when the repository is first requested, not during registration.
      container.Register<ITemplateRepository>(() => container.GetInstance<XmlTemplateRepositoryFactory>().Load(),
        Lifestyle.Singleton);

      container.Register<ITemplateSaver, TemplateSaver>(Lifestyle.Scoped);

      // Icons
      container.Register<IIconLibrary, GruntIconLibrary>(Lifestyle.Singleton);
      container.Register<IIconRenderer, IconRenderer>(Lifestyle.Singleton);
      container.Register<IIconGeometryLibrary, IconGeometryLibrary>(Lifestyle.Singleton);
      container.Register<IBitmapRenderer, BitmapRenderer>(Lifestyle.Singleton);
      // The WPF application the add-in's windows live in, made when the output adapter starts.
      container.Register<IWpfApplicationFactory, WpfApplicationFactory>(Lifestyle.Singleton);

      container.Register<IPageObjectResourceDataFactory, PageObjectResourceDataFactory>(Lifestyle.Singleton);

      container.Register<IChartStructureDirectionAnalyzer, DataDependentChartAnalyzer>(Lifestyle.Singleton);
      container.Register<IPlotDefinitionStyleAnalyzer, LabelVisibilityAnalyzer>(Lifestyle.Singleton);

      container.Register<IPageObjectNotificationVMFactory, PageObjectNotificationVMFactory>(Lifestyle.Scoped);


      container.Register<ITableObjectTemplateFactory, TableObjectTemplateFactory>(Lifestyle.Scoped);
      container.Register<IChartObjectTemplateFactory, ChartObjectTemplateFactory>(Lifestyle.Scoped);
      container.Register<IGanttObjectTemplateFactory, GanttObjectTemplateFactory>(Lifestyle.Scoped);
      // ChartObjectTemplateFactory is scoped and registered under two interfaces. It is one
      // instance per scope for each interface; the shown code does not make the two interfaces
      // share an object.
      container.Register<IChartObjectConverterFactory, ChartObjectTemplateFactory>(Lifestyle.Scoped);

      container.Register<IChartExampleDataFactory, ChartExampleDataFactory>(Lifestyle.Singleton);
      container.Register<ICombinedPlotSeriesConfigurationService, CombinedPlotSeriesConfigurationService>(Lifestyle.Singleton);

      container.Register<ITimerFactory, TimerFactory>(Lifestyle.Singleton);
      container.Register<IPageObjectPositioning, PageObjectPositioning>(Lifestyle.Singleton);

      container.Register<IFileSystem, FileSystem>(Lifestyle.Singleton);

      container.Register<IUrlNavigation, UrlNavigation>(Lifestyle.Singleton);

      container.Register<IPageObjectControlHandlerFactory, PageObjectControlHandlerFactory>(Lifestyle.Scoped);

      container.Register<LicenseCapabilityService>(Lifestyle.Singleton);
      container.Register<IResultInspection, ResultInspection>(Lifestyle.Singleton);

      container.Register<IProjectInspection, ProjectInspection>(Lifestyle.Singleton);
      container.Register<IPlotInspection, PlotInspection>(Lifestyle.Singleton);
      container.Register<IRenderBoundsInspection, ArtifactRenderBoundsInspection>(Lifestyle.Singleton);
      container.Register<ILabelInspection, LabelInspection>(Lifestyle.Singleton);

      container.Register<IDataTransformationService, DataTransformationService>(Lifestyle.Scoped);

      container.Register<ISvgTransformer, SharpVectorsTransformer>(Lifestyle.Singleton);

      // Register resource resolvers.
      container.Register<ILocalRemoteResourceLocator, LocalRemoteResourceLocator>(Lifestyle.Singleton);
      container.Register<IImageResourceFactory, ImageResourceFactory>(Lifestyle.Singleton);
      container.Register<IRemoteResourceLocator, RemoteResourceLocator>(Lifestyle.Singleton);
      // A request first reaches the cache, then RemoteResourceLocator.
      container.RegisterDecorator<IRemoteResourceLocator, CachedRemoteResourceLocatorDecorator>(Lifestyle.Singleton);

      container.Register<ILogoResolver, LogoResolver>(Lifestyle.Scoped);

      container.Register<IPageObjectNotificationProvider, PageObjectNotificationProvider>(Lifestyle.Scoped);

      container.Register<ILocalizationInfoProvider, LocalizationInfoProvider>(Lifestyle.Singleton);

      container.Register<IModifierObserver, ModifierObserver>(Lifestyle.Scoped);
      container.Register<IModifierValueSourceObserverFactory, ModifierValueSourceObserverFactory>(Lifestyle.Scoped);
      container.Register<IFilterValueSourceObserverFactory, FilterValueSourceObserverFactory>(Lifestyle.Scoped);
      container.Register<IExcelWorkbookOpenService, ExcelWorkbookOpenService>(Lifestyle.Singleton);
      container.Register<Dratanor.Excel.Augmentation.Services.IWindowService, Dratanor.Excel.Augmentation.Services.WindowService>(
        Lifestyle.Singleton);

      container.Register<IDataServiceNotificationProvider, DataServiceNotificationProvider>(Lifestyle.Scoped);

      container.Register<IRenderBoundsInspector, RenderBoundsInspector>(Lifestyle.Scoped);
      container.Register<IPlotInspector, PlotInspector>(Lifestyle.Scoped);
      container.Register<IGanttStyleInspector, GanttStyleInspector>(Lifestyle.Scoped);
      container.Register<ILabelInspector, LabelInspector>(Lifestyle.Scoped);

      container.Register<IInputElementDragDropFactory, InputElementDragDropFactory>(Lifestyle.Singleton);

      container.Register<IPageObjectUpgrader, PageObjectUpgrader>(Lifestyle.Singleton);
      // A scoped decorator wraps a singleton here, so the singleton PageObjectUpgrader is shared
      // across all scopes. Each scope gets its own configurable wrapper around it.
      container.RegisterDecorator<IPageObjectUpgrader, ConfigurablePageObjectUpgrader>(Lifestyle.Scoped);

      // The upgrade inspector observes a page object's available upgrades through the (decorated)
      // upgrader above; ConfigurablePageObjectUpgrader is no inspector.
      container.Register<IPageObjectUpgradeInspector, PageObjectUpgradeInspector>(Lifestyle.Scoped);

      container.Register<IUpgradeConfiguration, UpgradeConfiguration>(Lifestyle.Singleton);
      container.Register<IPageObjectUpgrading<TableObject>, TableObjectUpgrading>(Lifestyle.Singleton);
      container.Register<IPageObjectUpgrading<ChartObject>, ChartObjectUpgrading>(Lifestyle.Singleton);
      container.Register<IPageObjectUpgrading<ChartLegendObject>, ChartLegendObjectUpgrading>(Lifestyle.Singleton);
      container.Register<IPageObjectUpgrading<GanttObject>, GanttObjectUpgrading>(Lifestyle.Singleton);
      container.Register<IPageObjectUpgrading<AgendaChapterObject>, AgendaChapterObjectUpgrading>(Lifestyle.Singleton);
      container.Register<IPageObjectUpgrading<AgendaTableOfContentObject>, AgendaTableOfContentObjectUpgrading>(Lifestyle.Singleton);

      container.Register<ILicenseCapabilityEvaluatorFactory, LicenseCapabilityEvaluatorFactory>(Lifestyle.Scoped);
      // The evaluators that the generated evaluator resolvers take (the window's own ones are registered with its scope).
      container.Register<Core.Evaluators.ILicenseCapabilityEvaluatorFactory, Core.Evaluators.LicenseCapabilityEvaluatorFactory>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.IHasValidLicenseEvaluator, Core.Evaluators.HasValidLicenseEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanPasteCellDataEvaluator, Core.Evaluators.CanPasteCellDataEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanPasteModifiersEvaluator, Core.Evaluators.CanPasteModifiersEvaluator>(Lifestyle.Scoped);

      // The data importers, readers, inspectors and evaluators that the core's classes take, as the
      // core's own registrator lists them.
      container.Register<global::Dratanor.Oak.Core.Services.ICloudClient, global::Dratanor.Oak.Core.Services.CloudClient>(Lifestyle.Singleton);
      container.Register<Core.DataImport.IJsonImporter, Core.DataImport.JsonImporter>(Lifestyle.Singleton);
      container.Register<Core.DataImport.Api.V1.IDataFactory, Core.DataImport.Api.V1.DataFactory>(Lifestyle.Singleton);
      // The HttpClient is made once, when the reader is first resolved, and serves every URL read after that.
      container.Register<global::Dratanor.Data.Readers.Json.IJsonUrlReader>(() => new global::Dratanor.Data.Readers.Json.JsonUrlReader(
        container.GetInstance<Core.Decorators.IHttpClientFactory>().Create()), Lifestyle.Singleton);
      container.Register<Core.Threading.IBackgroundScheduler, Core.Threading.BackgroundScheduler>(Lifestyle.Singleton);
      container.Register<Core.DataImport.SqlDatabase.ISqlImporter, Core.DataImport.SqlDatabase.SqlImporter>(Lifestyle.Singleton);
      container.Register<Core.DataImport.Api.V1.IPageObjectFactory, Core.DataImport.Api.V1.PageObjectFactory>(Lifestyle.Singleton);
      container.Register<Core.DataImport.Api.V1.IModifierFactory, Core.DataImport.Api.V1.ModifierFactory>(Lifestyle.Singleton);
      container.Register<Core.DataImport.ISqlDataFetcher, Core.DataImport.SqlDatabase.SqlDataFetcher>(Lifestyle.Singleton);
      container.Register<Core.DataImport.SqlDatabase.ISqlDataReader, Core.DataImport.SqlDatabase.SqlReader>(Lifestyle.Singleton);
      // The updates of the add-in and what the installer recorded of the last one (the licence load reads it).
      container.Register<Core.Services.IInstallerService, Core.Services.InstallerService>(Lifestyle.Singleton);
      container.Register<IDownloadFileClient, DownloadFileClient>(Lifestyle.Singleton);
      container.Register<IWebClient>(() => new WebClientWrapper(container.GetInstance<Core.Decorators.IHttpClientFactory>().Create()), Lifestyle.Singleton);
      container.Register<Core.Processes.Selection.ISelectionResultInspector, Core.Processes.Selection.SelectionResultInspector>(Lifestyle.Scoped);
      container.Register<Core.NotificationSystem.IAppNotificationSource, Core.NotificationSystem.AppNotificationSource>(Lifestyle.Singleton);
      container.Register<Core.Processes.IAuxiliaryShapeStyleInspector, Core.Processes.AuxiliaryShapeStyleInspector>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ISelectedPageObjectQuantityEvaluatorFactory, Core.Evaluators.SelectedPageObjectQuantityEvaluatorFactory>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.IPageObjectSelectionQuantifier, Core.Evaluators.PageObjectSelectionQuantifier>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.IHasActivePageEvaluator, Core.Evaluators.HasActivePageEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ISelectedLabelCanPlaceEvaluator, Core.Evaluators.SelectedLabelCanPlaceEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ISelectedValueAxisCanResetScaleEvaluator, Core.Evaluators.SelectedValueAxisCanResetScaleEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ISelectedCategoryAxisCanResetEvaluator, Core.Evaluators.SelectedCategoryAxisCanResetEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.IChartObjectSelectionCanResetAllSeriesEvaluator, Core.Evaluators.ChartObjectSelectionCanResetAllSeriesEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanHideSelectedGanttColumnEvaluator, Core.Evaluators.CanHideSelectedGanttColumnEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanDeleteSelectedColumnsEvaluator, Core.Evaluators.CanDeleteSelectedColumnsEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanDeleteSelectedRowsEvaluator, Core.Evaluators.CanDeleteSelectedRowsEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanUnhideSelectedColumnsEvaluator, Core.Evaluators.CanUnhideSelectedColumnsEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanUnhideSelectedRowsEvaluator, Core.Evaluators.CanUnhideSelectedRowsEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanSortSelectedColumnEvaluator, Core.Evaluators.CanSortSelectedColumnEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanSortSelectedRowEvaluator, Core.Evaluators.CanSortSelectedRowEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanSortSelectedChartByCategoryEvaluator, Core.Evaluators.CanSortSelectedChartByCategoryEvaluator>(Lifestyle.Scoped);
      container.Register<Core.Evaluators.ICanResetSortedSelectedChartEvaluator, Core.Evaluators.CanResetSortedSelectedChartEvaluator>(Lifestyle.Scoped);
      container.Register<global::Dratanor.Data.Readers.Json.IJsonFileReader, global::Dratanor.Data.Readers.Json.JsonFileReader>(Lifestyle.Singleton);
      container.Register<global::Dratanor.Data.Api.V1.IDataConverter, global::Dratanor.Data.Api.V1.DataConverter>(Lifestyle.Singleton);
      container.Register<global::Dratanor.Data.Api.IDataKeyMappingStrategy, global::Dratanor.Data.Api.IndexBasedKeyMappingStrategy>(Lifestyle.Singleton);
      container.Register<global::Dratanor.Oak.Core.Services.IGlobalReadOnlySource, global::Dratanor.Oak.Core.Services.GlobalReadOnlySource>(Lifestyle.Singleton);
      container.Register<Core.Templates.ITemplateSourceMerger, Core.Templates.TemplateSourceMerger>(Lifestyle.Singleton);

      // The text style commands have two sets of handlers: on the visual grid's static customization
      // stack, or through modifiers; the flag picks one (the generated registrations hold neither).
      if (configuration.IsEnabled("IsStaticCustomizationStackEnabledInVisualGrid"))
      {
        container.Register<ICommandHandlerBase<Dratanor.Oak.Core.Commands.ToggleBoldCommand, ICommandContext>, Dratanor.Oak.Core.Commands.ToggleStaticBoldCommandHandler>(Lifestyle.Scoped);
        container.Register<ICommandHandlerBase<Dratanor.Oak.Core.Commands.ToggleItalicCommand, ICommandContext>, Dratanor.Oak.Core.Commands.ToggleStaticItalicCommandHandler>(Lifestyle.Scoped);
        container.Register<ICommandHandlerBase<Dratanor.Oak.Core.Commands.ToggleUnderlineCommand, ICommandContext>, Dratanor.Oak.Core.Commands.ToggleStaticUnderlineCommandHandler>(Lifestyle.Scoped);
        container.Register<ICommandHandlerBase<Dratanor.Oak.Core.Commands.IncreaseStaticFontSizeCommand, ICommandContext>, Dratanor.Oak.Core.Commands.IncreaseStaticFontSizeCommandHandler>(Lifestyle.Scoped);
        container.Register<ICommandHandlerBase<Dratanor.Oak.Core.Commands.DecreaseStaticFontSizeCommand, ICommandContext>, Dratanor.Oak.Core.Commands.DecreaseStaticFontSizeCommandHandler>(Lifestyle.Scoped);
      }
      else
      {
        container.Register<ICommandHandlerBase<Dratanor.Oak.Core.Commands.ToggleBoldCommand, ICommandContext>, Dratanor.Oak.Core.Commands.ToggleModifierBoldCommandHandler>(Lifestyle.Scoped);
        container.Register<ICommandHandlerBase<Dratanor.Oak.Core.Commands.ToggleItalicCommand, ICommandContext>, Dratanor.Oak.Core.Commands.ToggleModifierItalicCommandHandler>(Lifestyle.Scoped);
        container.Register<ICommandHandlerBase<Dratanor.Oak.Core.Commands.ToggleUnderlineCommand, ICommandContext>, Dratanor.Oak.Core.Commands.ToggleModifierUnderlineCommandHandler>(Lifestyle.Scoped);
      }

      // The core's command handlers, exception handlers, filter suggestors, application state
      // effect handlers and command evaluator resolvers, as its generated registrations list them.
      container.Grunt_RegisterFrom_DratanorOakCoreAssembly();
      container.Grunt_RegisterEvaluatorMapperCollection_From_DratanorOakCoreAssembly();

      // View models are registered last. Their scan runs over the whole UI assembly, so any type
      // there that implements IInjectableViewModel is picked up.
      RegisterViewModelComponents(container);
    }

    #endregion
  }
}
