using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Localization;
using Dratanor.Dynamic.Settings;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.History;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Pipelines;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.Oak.Core.Theming;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using Xunit;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The window's command container as its factory builds it: a slide tool registered there is
/// enabled only while the licence carries the capability the factory gates it on and the selection
/// is the one it needs.
/// </summary>
public sealed class CommandContainerTests
{
    // Each page object gets a result without rendering, so the selection process finds it.
    private sealed class Unrendered : IProcess<Project, ProjectResult>
    {
        public ProjectResult Resolve(Project project) => new(project,
            new DataServiceCollectionResult(ImmutableDictionary<DataServiceKey, DataServiceResult>.Empty),
            new DocumentResult(project.Document, project.Document.Pages.Select(page =>
                new PageResult(page, page.Objects.Select(x => (IPageObjectResult)new ErrorPageObjectResult(x, [])).ToFunctionalList(), null)).ToFunctionalList()));
    }

    private static GanttObject Gantt()
    {
        var start = new DateTime(2026, 3, 2);
        var hidden = new DateAxisGranularityLevel(Show: false, Separator: false, Shade: false);
        var structure = new GanttStructure(
            ImmutableList.Create(GanttColumn.CreatePlotColumn()),
            ImmutableList<GanttSwimlane>.Empty,
            ImmutableList<GanttMilestone>.Empty,
            ImmutableList<GanttBracket>.Empty,
            new DateAxisSettings(ModableValue.Create(start, AxisValueMode.Automatic), ModableValue.Create(start, AxisValueMode.Automatic),
                new DateAxisGranularity(hidden, hidden, hidden, hidden, hidden, AutomaticSeparators: true, AutomaticShades: true),
                ShadeWeekends: false, ShowWeekends: true));
        return GanttObject.Create(PageObjectKey.CreateUnique(), structure, LocalizationInfo.Invariant, PageColorSchemePointer.Create(), StaticGanttObjectStyle.Empty);
    }

    // The application's state with a verified licence that carries these capabilities.
    private static ApplicationState Licensed(LicenseCapability capabilities) =>
        ApplicationState.Create(ApplicationStateProgress.Running, "machine-1",
                VersionState.Create(new AppVersion(2025, 3, "r", 0, 4000), ArchitectureType.X64, ReleaseTrackType.Stable,
                    ReleaseTrackGroupPolicy.None, InstallerVariant.Pro, UpdateStrategy.Manual),
                new LicenseState(new UserAccount("user@example.test", "User"),
                    new LicenseUnitState(1L, capabilities, "c2ln", new PersonalToolsLicenseUnitInformation(false), LicenseValidationState.Valid), false),
                UserGuideState.Empty, ApplicationUiState.Empty);

    // The container of a window over two host shapes and a page with a Gantt chart, as its factory builds it,
    // with the swap tool baked; the licence is verified and carries the given capabilities.
    private static (HostWindow Host, GanttObject Gantt, SelectionPipeline Selection, BehaviorSubject<ApplicationState> State, IStatefulCommandHandler Swap)
        Window(LicenseCapability capabilities)
    {
        var host = new HostWindow(HostWindow.Box(1, 10, 10, 50, 20), HostWindow.Box(2, 100, 40, 30, 30));
        var gantt = Gantt();
        var projectPipeline = new ProjectPipeline(Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), gantt)), new Unrendered());
        var inspector = new ResultInspector(projectPipeline, new ResultInspection());
        var selectionPipeline = new SelectionPipeline(projectPipeline, inspector, null!);

        var state = new BehaviorSubject<ApplicationState>(Licensed(capabilities));
        var applicationStateManager = FakeHost.Create<IApplicationStateManager>(
            ("State", (Func<ApplicationState>)(() => state.Value)), ("StateChanged", state.AsObservable()));
        var configuration = FakeHost.Create<IConfiguration>(("IsEnabledObservable", (Func<string, IObservable<bool>>)(_ => Observable.Return(true))));
        var clipboard = FakeHost.Create<IClipboardService>(("ClipboardChanged", Observable.Never<ClipboardContent>()));
        var window = FakeHost.Create<IWindow>(("ActivePageChanged", new EventSource<IWindow, DataEventArgs<PageKey?>>().Get()));
        var handler = new SwapCommandHandler(configuration, FakeHost.Create<ISlideInterfaceModel>());
        var handlers = FakeHost.Create<IScopedDependencyFactory>(("GetInstance", (Func<object>)(() => handler)));

        var factory = new StatefulCommandHandlerContainerFactory(window, handlers, projectPipeline, inspector, new HistoryStack(),
            FakeHost.Create<IProgressRecorder>(), new EmptyMetricsTracker(), clipboard, FakeHost.Create<IClipboardDataService>(),
            applicationStateManager, FakeHost.Create<ITopLevelExceptionHandler>(), configuration, selectionPipeline, host.Window,
            FakeHost.Create<ISlideInterfaceModel>(), new LicenseCapabilityEvaluatorFactory(applicationStateManager));
        return (host, gantt, selectionPipeline, state, factory.Create().Bake(new SwapCommand()));
    }

    [Fact]
    public void Swap_waits_for_the_Gantt_capability_and_then_for_exactly_two_selected_objects()
    {
        var (host, gantt, selection, state, swap) = Window(LicenseCapability.PowerTools | LicenseCapability.Edit);

        // Two shapes selected, but the licence lacks the capability the container gates the tools on.
        host.Window.Select(host.Shapes(1, 2));
        Assert.False(swap.CanExecute());
        Assert.False(swap.TryExecute());

        state.OnNext(Licensed(LicenseCapability.PowerTools | LicenseCapability.Edit | LicenseCapability.Gantt));
        Assert.True(swap.CanExecute());

        // A shape and a page object count as two; two shapes and a page object are one too many.
        selection.Push(PageSelection.Create(ImmutableList.Create<IPageObjectSelection>(new GanttObjectSelection(gantt.Key))));
        Assert.False(swap.CanExecute());
        host.Window.Select(host.Shapes(1));
        Assert.True(swap.CanExecute());
        host.Window.Unselect();
        Assert.False(swap.CanExecute());
    }

    [Fact]
    public void A_presentation_marked_final_disables_the_slide_tools_and_editing_again_enables_them()
    {
        var (host, _, _, _, swap) = Window(LicenseCapability.Gantt);
        host.Window.Select(host.Shapes(1, 2));
        Assert.True(swap.CanExecute());

        host.Deck.Final = true;
        host.Deck.Presentation.SynchronizeEditableState();
        Assert.False(swap.CanExecute());

        host.Deck.Final = false;
        host.Deck.Presentation.SynchronizeEditableState();
        Assert.True(swap.CanExecute());
    }
}
