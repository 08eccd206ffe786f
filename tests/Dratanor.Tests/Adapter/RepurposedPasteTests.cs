using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Analytics;
using Dratanor.Data.Primitives;
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Dynamic.Settings;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.History;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.Tables;
using Dratanor.Tests.PowerPoint;
using Xunit;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using Range = Dratanor.Data.Primitives.Excel.Range;
using Workbook = Dratanor.Data.Primitives.Workbook;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// PowerPoint's Paste, repurposed, as the window's command container runs it: a spreadsheet range
/// goes into two or more selected shapes or else into a new table; the add-in's own page object or
/// modifiers are pasted as what they are.
/// </summary>
public sealed class RepurposedPasteTests
{
    // Each page gets a result without rendering.
    private sealed class Unrendered : IProcess<Project, ProjectResult>
    {
        public ProjectResult Resolve(Project project) => new(project,
            new DataServiceCollectionResult(ImmutableDictionary<Dratanor.Data.DataServices.DataServiceKey, DataServiceResult>.Empty),
            new DocumentResult(project.Document, project.Document.Pages.Select(page => new PageResult(page, FunctionalList<IPageObjectResult>.Empty, null)).ToFunctionalList()));
    }

    // The clipboard holding either a spreadsheet range or the add-in's own data.
    private sealed class Clipboard(ExcelAddress? address, IResourceData? data) : IClipboardService
    {
        public IObservable<ClipboardContent> ClipboardChanged => Observable.Never<ClipboardContent>();
        public IClipboardConfiguration Configuration => null!;
        public ClipboardContent Content => address != null ? ClipboardContent.Excel : data != null ? ClipboardContent.Grunt : ClipboardContent.Other;
        public Maybe<IResourceData> GetResourceData() => data != null ? new Maybe<IResourceData>(data) : Maybe<IResourceData>.Empty;
        public Maybe<T> GetResourceData<T>() where T : class, IResourceData => data is T t ? new Maybe<T>(t) : Maybe<T>.Empty;
        public bool HasExcelData() => address != null;
        public bool TryGetExcelAddress(out ExcelAddress excelAddress) { excelAddress = address!; return address != null; }
        public bool HasGruntData() => data != null;
        public Task<T?> GetResourceDataAsync<T>() where T : class, IResourceData => Task.FromResult(data as T);
        public Task<bool> HasGruntDataAsync() => Task.FromResult(data != null);
        public void Dispose() { }
    }

    // The handlers the paste hands on to, each keeping the command it was given.
    private sealed class Received : ICommandHandler<PasteIntoShapesCommand, ICommandContext>, ICommandHandler<CreateTableFromClipboardCommand, ICommandContext>,
        ICommandHandler<InsertPageObjectFromResourceDataCommand, ICommandContext>, ICommandHandler<AddModifiersToSelectedPageObjectCommand, ICommandContext>
    {
        public List<object> Commands { get; } = new();
        public void Execute(PasteIntoShapesCommand command, ICommandContext commandContext) => Commands.Add(command);
        public void Execute(CreateTableFromClipboardCommand command, ICommandContext commandContext) => Commands.Add(command);
        public void Execute(InsertPageObjectFromResourceDataCommand command, ICommandContext commandContext) => Commands.Add(command);
        public void Execute(AddModifiersToSelectedPageObjectCommand command, ICommandContext commandContext) => Commands.Add(command);
    }

    private sealed class Handlers(object paste, Received received) : IScopedDependencyFactory
    {
        public object GetInstance(Type type) => type == typeof(ICommandHandlerBase<PasteRepurposedOfficeCommand, ICommandContext>) ? paste : received;
        public T GetInstance<T>() => (T)GetInstance(typeof(T));
    }

    private static readonly ExcelAddress s_address =
        new(new Workbook(new AbsoluteFilePath(@"C:\Data\Budget.xlsx"), true), new SpecificExcelRange("Budget", new Range(new ConstrainedColumnSpan(1, 2), new ConstrainedRowSpan(1, 3))));

    // The window's container over two host shapes, as its factory builds it, with the repurposed paste baked.
    private static (HostWindow Host, Received Received, IStatefulCommandHandler Paste) Window(IClipboardService clipboard)
    {
        var host = new HostWindow(HostWindow.Box(1, 10, 10, 50, 20), HostWindow.Box(2, 100, 40, 30, 30));
        var projectPipeline = new ProjectPipeline(Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique())), new Unrendered());
        var inspector = new ResultInspector(projectPipeline, new ResultInspection());
        var received = new Received();
        var paste = new PasteRepurposedOfficeCommandHandler(clipboard, host.Window, FakeHost.Create<ISession>());
        var state = new BehaviorSubject<Dratanor.Oak.Core.StateMachine.Models.ApplicationState>(null!);
        var applicationStateManager = FakeHost.Create<IApplicationStateManager>(("StateChanged", state.AsObservable()));
        var configuration = FakeHost.Create<IConfiguration>(("IsEnabledObservable", (Func<string, IObservable<bool>>)(_ => Observable.Return(true))));
        var window = FakeHost.Create<IWindow>(("ActivePageChanged", new EventSource<IWindow, DataEventArgs<PageKey?>>().Get()));

        var factory = new StatefulCommandHandlerContainerFactory(window, new Handlers(paste, received), projectPipeline, inspector, new HistoryStack(),
            FakeHost.Create<IProgressRecorder>(), new EmptyMetricsTracker(), clipboard, FakeHost.Create<IClipboardDataService>(),
            applicationStateManager, FakeHost.Create<ITopLevelExceptionHandler>(), configuration, new Oak.Core.Pipelines.SelectionPipeline(projectPipeline, inspector, null!),
            host.Window, FakeHost.Create<ISlideInterfaceModel>(), new LicenseCapabilityEvaluatorFactory(applicationStateManager));
        return (host, received, factory.Create().Bake(new PasteRepurposedOfficeCommand()));
    }

    [Fact]
    public void A_range_fills_two_selected_shapes_or_makes_a_table_and_the_add_ins_data_is_pasted_as_what_it_is()
    {
        var (host, received, paste) = Window(new Clipboard(s_address, null));
        host.Window.Select(host.Shapes(1, 2));
        paste.Execute();
        var intoShapes = Assert.IsType<PasteIntoShapesCommand>(Assert.Single(received.Commands));
        Assert.Same(s_address, intoShapes.ExcelAddress);
        Assert.Same(host.Window, intoShapes.DocumentWindow);

        host.Window.Select(host.Shapes(1));
        paste.Execute();
        Assert.Equal(DataServiceEmbedState.Embed, Assert.IsType<CreateTableFromClipboardCommand>(received.Commands[1]).DataServiceEmbedState);

        var chapter = new PageObjectResourceData(FakeHost.Create<IPageObject>(), Maybe<IDataService>.Empty, []);
        (_, received, paste) = Window(new Clipboard(null, chapter));
        paste.Execute();
        Assert.Same(chapter, Assert.IsType<InsertPageObjectFromResourceDataCommand>(Assert.Single(received.Commands)).PageObjectResourceData);

        var modifiers = new ModifierResourceData(ImmutableArray<IModifier>.Empty, TagCollection.Create(), ImmutableDictionary<int, StructureDimensionKey>.Empty,
            ImmutableDictionary<int, StructureDimensionKey>.Empty, ImmutableDictionary<int, DimensionType>.Empty, ImmutableDictionary<int, DimensionType>.Empty);
        (_, received, paste) = Window(new Clipboard(null, modifiers));
        paste.Execute();
        Assert.Same(modifiers, Assert.IsType<AddModifiersToSelectedPageObjectCommand>(Assert.Single(received.Commands)).ModifierResourceData);
    }
}
