using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Analytics;
using Dratanor.Data.Readers.Clipboard;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Composition;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.History;
using Dratanor.Library.Clipboard;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Pipelines;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Serialization;
using Dratanor.Tests.OakCore.Commands;
using Dratanor.Tests.OakCore.Session;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using SimpleInjector;
using MSO = Microsoft.Office.Core;
using PPT = Microsoft.Office.Interop.PowerPoint;
using ArchitectureType = Dratanor.Oak.Core.StateMachine.Models.ArchitectureType;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// One document window of the composed add-in over a host presentation of one slide: the session's
/// project pipeline and the adapter's project binder over the slide (a page object the project gains
/// is drawn into a shape of it), and the window's scope as 004's <c>RegisterWindowScope</c> builds it,
/// with the handlers from the composition's generated lists and its command container from
/// <see cref="StatefulCommandHandlerContainerFactory"/>. The application's state holds a verified
/// licence with the capabilities given; the runtime settings live in memory.
/// A test registers further services into <see cref="Container"/> before the first command, under
/// the types and in the form the composition registers them.
/// </summary>
internal sealed partial class ComposedWindow : IDisposable
{
    private readonly Scope _scope;
    private IStatefulCommandHandlerContainer _commands;

    public ComposedWindow(LicenseCapability capabilities, params PPT.Shape[] shapes)
    {
        // Each host shape carries tags, as PowerPoint's do (the binder reads them for page objects).
        foreach (var shape in shapes)
            FakeHost.Of(shape).Members.TryAdd("Tags", HostDeck.HostTags(new Dictionary<string, string>()));
        Host = new HostWindow(shapes);
        var slide = Host.Deck.Slides.Single();
        var hostShapes = HostDeck.ShapesOf(slide);
        FakeHost.Of(slide).Members["Tags"] = HostDeck.HostTags(new Dictionary<string, string>());
        FakeHost.Of(slide.Shapes).Members["AddShape"] = (Func<MSO.MsoAutoShapeType, float, float, float, float, PPT.Shape>)((_, left, top, width, height) =>
        {
            var tags = new Dictionary<string, string>();
            var shape = FakeHost.Create<PPT.Shape>(("Id", 100 + hostShapes.Count), ("Name", "Rectangle"), ("Type", (MSO.MsoShapeType)1),
                ("Left", left), ("Top", top), ("Width", width), ("Height", height),
                ("Fill", FakeHost.Create<PPT.FillFormat>()), ("Line", FakeHost.Create<PPT.LineFormat>()), ("Tags", HostDeck.HostTags(tags)),
                ("Glow", FakeHost.Create<MSO.GlowFormat>()), ("Reflection", FakeHost.Create<MSO.ReflectionFormat>()), ("SoftEdge", FakeHost.Create<MSO.SoftEdgeFormat>()),
                ("ThreeD", FakeHost.Create<PPT.ThreeDFormat>()), ("Shadow", FakeHost.Create<PPT.ShadowFormat>()));
            ShapeTags[shape] = tags;
            hostShapes.Add(shape);
            return shape;
        });
        RenderToSlideTests.Theme(Host.Deck);
        // The layout has the slide's size, as the host's layouts have.
        FakeHost.Of(Host.Deck.Layout).Members["Width"] = 960f;
        FakeHost.Of(Host.Deck.Layout).Members["Height"] = 540f;
        // The session's pipeline lays tables out in the designs the composition registers (DesignFactory).
        (Pipeline, Inspector) = SessionPipelineTests.Open(Host.Deck.Presentation, new Dratanor.Oak.Core.Designs.DesignFactory());
        Binder = RenderToSlideTests.Bind(Pipeline, Host.Deck.Presentation);
        Selection = new SelectionPipeline(Pipeline, Inspector, new ApplicationLogger());
        State = new BehaviorSubject<ApplicationState>(Licensed(capabilities));
        Session = FakeHost.Create<ISession>(("Pipeline", Pipeline), ("ResultInspector", Inspector), ("History", History),
            ("Project", () => Pipeline.LastResult.Project), ("Windows", FakeHost.Create<IWindowCollection>()));

        // The composition's lists of handlers, and the services they are built over.
        Container.Options.DefaultScopedLifestyle = ScopedLifestyle.Flowing;
        Container.Options.EnableAutoVerification = false;
        Container.Grunt_RegisterFrom_DratanorOakCoreAssembly();
        RegisterCoreServices();
        Container.RegisterInstance(Session);
        Container.RegisterInstance<IProjectBinder>(Binder);
        Container.RegisterInstance<IDocumentWindow>(Host.Window);
        Container.RegisterInstance<IProjectPipeline>(Pipeline);
        Container.RegisterInstance<IResultInspector>(Inspector);
        Container.RegisterInstance<IResultInspection>(Inspector.Inspection);
        Container.RegisterInstance(History);
        Container.RegisterInstance<ISelectionPipeline>(Selection);
        Container.RegisterInstance<IWindow>(Window = new Window(Session, Selection));
        Container.Register<IUIHandler>(InterfaceHandler, Lifestyle.Scoped);
        // The settings as CompositionRoot and 007 register them, kept in memory as on the integration test host.
        Container.RegisterInstance<IFeatureFlagConfiguration>(CompositeFeatureFlagConfiguration.Create(InstalledFlags, new DefaultFeatureFlagConfiguration()));
        Container.RegisterInstance<ICloudConfiguration>(CloudConfiguration.Load());
        Container.Register<IConfiguration, MainConfiguration>(Lifestyle.Singleton);
        Container.Register<IRuntimeConfiguration, RuntimeConfiguration>(Lifestyle.Singleton);
        Container.Register<IRuntimeConfigurationSource, RuntimeConfiguration>(Lifestyle.Singleton);
        Container.Register<IKeyValueStore, IntegrationTestKeyValueStore>(Lifestyle.Singleton);
        Container.RegisterInstance<IApplicationStateManager>(FakeHost.Create<IApplicationStateManager>(
            ("State", () => State.Value), ("StateChanged", State.AsObservable())));
        Container.Register<ILicenseCapabilityEvaluatorFactory, LicenseCapabilityEvaluatorFactory>(Lifestyle.Scoped);
        Container.Register<IMetricsTracker, EmptyMetricsTracker>(Lifestyle.Singleton);
        Container.Register<IProgressRecorder, ProgressHandler>(Lifestyle.Singleton);
        Container.Register<ITopLevelExceptionHandler, DefaultTopLevelExceptionHandler>(Lifestyle.Singleton);
        Container.RegisterInstance<Dratanor.Library.Clipboard.IClipboard>(Clipboard);
        Container.Register<IClipboardDataService, ClipboardDataService>(Lifestyle.Singleton);
        Container.Register<Dratanor.Data.IO.Clipboard.Excel.IExcelXmlSpreadsheetClipboardDataParser, Dratanor.Data.IO.Clipboard.Excel.ExcelXmlSpreadsheetClipboardDataParser>(Lifestyle.Singleton);
        Container.Register<Dratanor.Data.IO.Clipboard.PowerPoint.IPpTableClipboardDataParser, Dratanor.Data.IO.Clipboard.PowerPoint.PpTableClipboardDataParser>(Lifestyle.Singleton);
        var analyser = new GruntTypeAnalyser();
        var serialization = new SerializationService(new DratanorTypeModelRegistrator(new RootTypeModelProvider(new TypeModel(analyser)), analyser, []));
        // The clipboard service 004 registers, over the Excel clipboard reader 007 registers.
        Container.Register<IClipboardService>(() => new ClipboardService(Clipboard, Container.GetInstance<IExcelClipboardReader>(),
            FakeHost.Create<IClipboardHook>(("ClipboardChanged", Observable.Never<System.Reactive.Unit>())),
            new DratanorIOFactorySelector().PageObjectDuplication, new ApplicationLogger(), System.Reactive.Concurrency.Scheduler.Immediate,
            new ClipboardConfiguration(true), serialization), Lifestyle.Singleton);
        Container.Register<ISlideInterfaceModel>(() => new SlideInterfaceModel(Host.Window, Selection, Container.GetInstance<IConfiguration>(),
            new Dratanor.Oak.Core.Behavior.Evaluators.LicenseCapabilityEvaluator(Container.GetInstance<IApplicationStateManager>(), LicenseCapability.PowerTools)), Lifestyle.Scoped);
        Container.Register<IScopedDependencyFactory, ScopedDependencyFactory>(Lifestyle.Scoped);
        Container.Register<IStatefulCommandHandlerContainerFactory, StatefulCommandHandlerContainerFactory>(Lifestyle.Scoped);
        Container.Register<IStatefulCommandHandlerContainer>(() => Container.GetInstance<IStatefulCommandHandlerContainerFactory>().Create(), Lifestyle.Scoped);
        _scope = new Scope(Container);
    }

    public Container Container { get; } = new();

    public HostWindow Host { get; }

    /// <summary>The tags of each shape the binder added to the slide.</summary>
    public Dictionary<PPT.Shape, Dictionary<string, string>> ShapeTags { get; } = new();

    public ISession Session { get; }

    public IWindow Window { get; }

    public ProjectPipeline Pipeline { get; }

    public ResultInspector Inspector { get; }

    public IProjectBinder Binder { get; }

    public SelectionPipeline Selection { get; }

    public HistoryStack History { get; } = new();

    public IConfiguration Configuration => Get<IConfiguration>();

    public ResultCommandHistoryTests.MemoryClipboard Clipboard { get; } = new();

    /// <summary>
    /// The flags of the installation's configuration file, the first layer of the feature flags as
    /// the bootstrap composes them; a test sets them before the first command.
    /// </summary>
    public InstallationFlags InstalledFlags { get; } = new();

    internal sealed class InstallationFlags : Dictionary<string, bool>, IFeatureFlagConfiguration
    {
        public bool? IsEnabled(string key) => TryGetValue(key, out var value) ? value : null;

        public string GetString(string key) => null;

        public IEnumerable<FeatureFlagSource> GetSources() => this.Select(x => new FeatureFlagSource(x.Key, x.Value, "Configuration.xml"));
    }

    /// <summary>The application's state; a test pushes another licence through it.</summary>
    public BehaviorSubject<ApplicationState> State { get; }

    /// <summary>The window's command container, resolved from the window's scope on first use.</summary>
    public IStatefulCommandHandlerContainer Commands => _commands ??= _scope.GetInstance<IStatefulCommandHandlerContainer>();

    /// <summary>Resolves a service from the window's scope, as the composed add-in does.</summary>
    public T Get<T>() where T : class => _scope.GetInstance<T>();

    public Page Page => Pipeline.LastResult.Project.Document.Pages.Single();

    /// <summary>The application's state with a verified licence that carries these capabilities.</summary>
    public static ApplicationState Licensed(LicenseCapability capabilities) =>
        ApplicationState.Create(ApplicationStateProgress.Running, "machine-1",
            VersionState.Create(new AppVersion(2025, 3, "r", 0, 4000), ArchitectureType.X64, ReleaseTrackType.Stable,
                ReleaseTrackGroupPolicy.None, InstallerVariant.Pro, UpdateStrategy.Manual),
            new LicenseState(new UserAccount("user@example.test", "User"),
                new LicenseUnitState(1L, capabilities, "c2ln", new PersonalToolsLicenseUnitInformation(false), LicenseValidationState.Valid), false),
            UserGuideState.Empty, ApplicationUiState.Empty);

    public void Dispose()
    {
        _scope.Dispose();
        Container.Dispose();
    }
}
