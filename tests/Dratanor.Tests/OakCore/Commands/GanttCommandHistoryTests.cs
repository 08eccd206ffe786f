/*
 * Runs Gantt commands the way the PowerPoint output adapter runs them and checks the Gantt
 * structure that results. A one-page project holding a single Gantt object feeds a
 * ProjectPipeline, a SelectionPipeline reads from it, and a StatefulCommandHandlerContainer builds
 * a PowerPointCommandContext over both pipelines and a HistoryStack, with handlers resolved from a
 * SimpleInjector scope. Each test bakes one command, executes it, then reads the structure back
 * from the pipeline's LastResult, and the first test also walks the history with Undo and Redo.
 * Compose builds that wiring for most tests and leaves disposing the container and scope to the
 * caller, and the last test calls a move process on the Gantt object directly.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Dynamic.Settings;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.History;
using Dratanor.Logging;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Commands.Gantt;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Pipelines;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.WebApi.Models;
using SimpleInjector;
using SimpleInjector.Lifestyles;
using Xunit;

namespace Dratanor.Tests.OakCore.Commands;

/// <summary>
/// A Gantt command of Commands/Gantt run through the command container as the output adapter's
/// factory joins it (a PowerPoint command context over the selection pipeline, the project pipeline
/// and the history stack), then undone and redone through the history.
/// </summary>
public sealed class GanttCommandHistoryTests
{
    // No licence state has arrived: the capability evaluators stay disabled.
    private sealed class NoLicenceYet : ILicenseCapabilityEvaluatorFactory
    {
        /// <summary>
        /// Reports every capability as unavailable: CanExecute is always false, and nothing here
        /// raises CanExecuteChanged, so commands gated by a licence capability stay disabled for
        /// the whole test.
        /// </summary>
        private sealed class Disabled(LicenseCapability capability) : ILicenseCapabilityEvaluator
        {
            private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
            public LicenseCapability Capability { get; } = capability;
            public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();
            public bool CanExecute() => false;
            public void Dispose() { }
        }

        /// <summary>
        /// Each request gets a new evaluator that keeps the capability it was made for.
        /// </summary>
        public ILicenseCapabilityEvaluator Create(LicenseCapability capability) => new Disabled(capability);
        public void Dispose() { }
    }

    // The host's progress display.
    private sealed class NoProgressDisplay : IProgressRecorder
    {
        /// <summary>
        /// Accepts progress reports and discards them, so commands that report progress run without
        /// a host display.
        /// </summary>
        private sealed class Recording : IProgressRecording
        {
            public void Report(ProgressState progress) { }
            public void Dispose() { }
        }

        public IProgressRecording Record() => new Recording();
    }

    // The usage metrics the host would send.
    private sealed class RecordedMetrics : IMetricsTracker
    {
        /// <summary>
        /// Action ids in the order SendEvent received them; the metric tests expect exactly one
        /// entry.
        /// </summary>
        public List<Guid> Actions { get; } = new();

        public Task SendEvent(IMetricsData metricsData)
        {
            // The cast assumes every metric sent is an ActionMetricData; any other IMetricsData
            // throws InvalidCastException here.
            Actions.Add(((ActionMetricData)metricsData).Action);
            return Task.CompletedTask;
        }
    }

    // The project's pages, results without rendering.
    private sealed class PagesOnly : IProcess<Project, ProjectResult>
    {
        /// <summary>
        /// Wraps the project with empty data service results and no page results, so
        /// LastResult.Project.Document holds the edited document without any rendering.
        /// </summary>
        public ProjectResult Resolve(Project project) => new(project,
            new DataServiceCollectionResult(ImmutableDictionary<DataServiceKey, DataServiceResult>.Empty),
            new DocumentResult(project.Document, FunctionalList<PageResult>.Empty));
    }

    /// <summary>
    /// Throws unless the project has exactly one page and exactly one object with the key on it, so
    /// every assertion reads the Gantt object the test created.
    /// </summary>
    private static GanttStructure Gantt(ProjectPipeline pipeline, PageObjectKey key) =>
        ((GanttObject)pipeline.LastResult.Project.Document.Pages.Single().Objects.Single(x => x.Key == key)).Structure;

    // Where the bar stands: the activity holding it and its dates.
    private static (StructureDimensionKey Activity, DateTime Start, DateTime End) Bar(GanttStructure gantt, GanttBarKey bar) =>
        gantt.Swimlanes.SelectMany(x => x.Activities)
            .SelectMany(activity => activity.Bars.Where(x => x.Key == bar).Select(x => (activity.StructureKey, x.StartDate, x.EndDate)))
            .Single();

    /// <summary>
    /// The bar starts in Design, and the command asks for it one day later and one activity down;
    /// both changes must form a single history entry that Undo and Redo reverse and reapply.
    /// </summary>
    [Fact]
    public void A_gantt_bar_moved_to_the_next_activity_is_one_history_step_that_undo_and_redo_walk()
    {
        var start = new DateTime(2026, 3, 2);
        // A five-day bar, from start to start plus 5 days.
        var bar = new GanttBar(GanttBarKey.CreateUnique(), start, start.AddDays(5), Text.FromString("Build"));
        var design = new GanttActivity(StructureDimensionKey.CreateUnique(), Text.FromString("Design"), Text.Empty, Text.Empty,
            FunctionalList<GanttProcess>.Empty, FunctionalList.Create(bar), 0);
        var test = new GanttActivity(StructureDimensionKey.CreateUnique(), Text.FromString("Test"), Text.Empty, Text.Empty,
            FunctionalList<GanttProcess>.Empty, FunctionalList<GanttBar>.Empty, 0);
        // Every granularity level is hidden, so the axis shows no levels, separators or shades.
        var hidden = new DateAxisGranularityLevel(Show: false, Separator: false, Shade: false);
        var structure = new GanttStructure(
            ImmutableList.Create(GanttColumn.CreateActivityDescriptionColumn(), GanttColumn.CreatePlotColumn()),
            ImmutableList.Create(GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(design, test))),
            ImmutableList<GanttMilestone>.Empty,
            ImmutableList<GanttBracket>.Empty,
            new DateAxisSettings(
                ModableValue.Create(start, AxisValueMode.Automatic),
                ModableValue.Create(start, AxisValueMode.Automatic),
                new DateAxisGranularity(hidden, hidden, hidden, hidden, hidden, AutomaticSeparators: true, AutomaticShades: true),
                ShadeWeekends: false, ShowWeekends: true));
        // The object key is what each command and the Gantt helper use to find the object.
        var key = PageObjectKey.CreateUnique();
        var gantt = GanttObject.Create(key, structure, LocalizationInfo.Invariant, PageColorSchemePointer.Create(), StaticGanttObjectStyle.Empty);
        var project = Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), gantt));

        // Every command and every assertion goes through this one pipeline, so LastResult reflects
        // the latest command or history step.
        var projectPipeline = new ProjectPipeline(project, new PagesOnly());
        var selectionPipeline = new SelectionPipeline(projectPipeline, new ResultInspector(projectPipeline, new ResultInspection()), new ApplicationLogger());
        // The context and the test share this stack, so the Undo and Redo calls below reach the
        // edit the command made.
        var history = new HistoryStack();
        using var container = new Container();
        // Scoped registrations need a default lifestyle before the scope opened below can resolve
        // them.
        container.Options.DefaultScopedLifestyle = new AsyncScopedLifestyle();
        container.RegisterInstance<ISelectionPipeline>(selectionPipeline);
        // The handlers as the composition registers them (the others' services are not here, so the container is not
        // verified as a whole).
        container.Options.EnableAutoVerification = false;
        // Registers the Oak Core handlers; the selection pipeline instance must already be
        // registered so they can depend on it.
        container.Grunt_RegisterFrom_DratanorOakCoreAssembly();
        using var scope = AsyncScopedLifestyle.BeginScope(container);
        // For every command the factory builds a PowerPointCommandContext over the same pipelines
        // and history, handlers come from the open scope, and NoLicenceYet leaves licence-gated
        // evaluators disabled.
        var commands = new StatefulCommandHandlerContainer<ICommandContext>(
            inner => () => new PowerPointCommandContext(selectionPipeline, projectPipeline, history, inner),
            new ScopedDependencyFactory(scope),
            new NoProgressDisplay(),
            new EmptyMetricsTracker(),
            new CommandEvaluatorResolver(new NoLicenceYet()),
            new AsyncCommandHandlerAdapterProvider(new Dratanor.Oak.Core.DefaultTopLevelExceptionHandler()));

        // One day later and one activity down.
        commands.Bake(new MoveGanttBarsCommand(key, [(bar.Key, start.AddDays(1), start.AddDays(6))], 1)).Execute();
        // Moved by one day with its five-day length kept, from Design (index 0) to Test (index 1);
        // Bar's Single also proves the bar was not duplicated.
        Assert.Equal((test.StructureKey, start.AddDays(1), start.AddDays(6)), Bar(Gantt(projectPipeline, key), bar.Key));
        // The date change and the activity change count as one step.
        Assert.Equal(1, history.CurrentCount);

        // Undo returns the bar to Design with its original dates.
        history.Undo();
        Assert.Equal((design.StructureKey, start, start.AddDays(5)), Bar(Gantt(projectPipeline, key), bar.Key));

        // Redo reapplies the same step, giving the moved state again.
        history.Redo();
        Assert.Equal((test.StructureKey, start.AddDays(1), start.AddDays(6)), Bar(Gantt(projectPipeline, key), bar.Key));
    }

    /// <summary>
    /// A fresh key per call keeps activities with the same name distinct; the activity has no
    /// processes and no bars.
    /// </summary>
    private static GanttActivity Activity(string name) =>
        new(StructureDimensionKey.CreateUnique(), Text.FromString(name), Text.Empty, Text.Empty,
            FunctionalList<GanttProcess>.Empty, FunctionalList<GanttBar>.Empty, 0);

    // A Gantt object of the given swimlanes on one page, and the window's command container over it as the
    // composition joins it (its key generator and Gantt style inspector included).
    private static (ProjectPipeline Pipeline, StatefulCommandHandlerContainer<ICommandContext> Commands, Container Container, Scope Scope) Compose(
        PageObjectKey key, params GanttSwimlane[] swimlanes) => Compose(key, new EmptyMetricsTracker(), swimlanes);

    /// <summary>
    /// Builds the same wiring as the first test, with the given swimlanes and metrics tracker, and
    /// adds a Gantt style inspector and a structure key generator. The returned container and scope
    /// stay open; callers dispose them, the scope first through the inner using.
    /// </summary>
    private static (ProjectPipeline Pipeline, StatefulCommandHandlerContainer<ICommandContext> Commands, Container Container, Scope Scope) Compose(
        PageObjectKey key, IMetricsTracker metricsTracker, params GanttSwimlane[] swimlanes)
    {
        var start = new DateTime(2026, 3, 2);
        var hidden = new DateAxisGranularityLevel(Show: false, Separator: false, Shade: false);
        var structure = new GanttStructure(
            ImmutableList.Create(GanttColumn.CreateActivityDescriptionColumn(), GanttColumn.CreatePlotColumn()),
            swimlanes.ToImmutableList(),
            ImmutableList<GanttMilestone>.Empty,
            ImmutableList<GanttBracket>.Empty,
            new DateAxisSettings(
                ModableValue.Create(start, AxisValueMode.Automatic),
                ModableValue.Create(start, AxisValueMode.Automatic),
                new DateAxisGranularity(hidden, hidden, hidden, hidden, hidden, AutomaticSeparators: true, AutomaticShades: true),
                ShadeWeekends: false, ShowWeekends: true));
        var gantt = GanttObject.Create(key, structure, LocalizationInfo.Invariant, PageColorSchemePointer.Create(), StaticGanttObjectStyle.Empty);
        var projectPipeline = new ProjectPipeline(Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), gantt)), new PagesOnly());
        var resultInspector = new ResultInspector(projectPipeline, new ResultInspection());
        var selectionPipeline = new SelectionPipeline(projectPipeline, resultInspector, new ApplicationLogger());
        var history = new HistoryStack();
        var container = new Container();
        container.Options.DefaultScopedLifestyle = new AsyncScopedLifestyle();
        container.RegisterInstance<ISelectionPipeline>(selectionPipeline);
        // The style inspector reads through the same result inspector as the selection pipeline.
        container.RegisterInstance<IGanttStyleInspector>(new GanttStyleInspector(resultInspector));
        // Supplies new activity keys, for instance for the activity InsertGanttActivityCommand
        // adds.
        container.RegisterInstance<IUniqueKeyGenerator<StructureDimensionKey>>(UniqueKeyGenerator.Create(StructureDimensionKey.CreateUnique));
        container.Options.EnableAutoVerification = false;
        container.Grunt_RegisterFrom_DratanorOakCoreAssembly();
        var scope = AsyncScopedLifestyle.BeginScope(container);
        // The tracker passed in receives the action metrics, which is how RecordedMetrics sees
        // them.
        var commands = new StatefulCommandHandlerContainer<ICommandContext>(
            inner => () => new PowerPointCommandContext(selectionPipeline, projectPipeline, history, inner),
            new ScopedDependencyFactory(scope),
            new NoProgressDisplay(),
            metricsTracker,
            new CommandEvaluatorResolver(new NoLicenceYet()),
            new AsyncCommandHandlerAdapterProvider(new Dratanor.Oak.Core.DefaultTopLevelExceptionHandler()));
        return (projectPipeline, commands, container, scope);
    }

    /// <summary>
    /// The plain description of each activity, grouped by swimlane in order, e.g. [["Design"],
    /// ["Build"]] for two swimlanes of one activity each.
    /// </summary>
    private static string[][] Lanes(ProjectPipeline pipeline, PageObjectKey key) =>
        Gantt(pipeline, key).Swimlanes.Select(x => x.Activities.Select(a => a.Description.ToPlainText()).ToArray()).ToArray();

    /// <summary>
    /// The first swimlane has no separator above it, so deleting its separator must leave both
    /// swimlanes as they were.
    /// </summary>
    [Fact]
    public void Deleting_the_separator_of_the_first_swimlane_keeps_it_with_its_activities()
    {
        var key = PageObjectKey.CreateUnique();
        var first = GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(Activity("Design")));
        var second = GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(Activity("Build")));
        var (pipeline, commands, container, scope) = Compose(key, first, second);
        using (container)
        using (scope)
        {
            // With nothing above it, the first swimlane has no separator to merge away.
            commands.Bake(new DeleteSwimlaneSeparatorCommand(key, first.Key)).Execute();
            // Two swimlanes remain, each still holding its own activity.
            Assert.Equal([["Design"], ["Build"]], Lanes(pipeline, key));
        }
    }

    /// <summary>
    /// The moved keys start with one that matches no activity; that key is skipped and the rest
    /// still move.
    /// </summary>
    [Fact]
    public void Activities_moved_with_a_key_that_names_no_activity_first_still_move()
    {
        var key = PageObjectKey.CreateUnique();
        // Design, Build and Test sit in one swimlane at indices 0, 1 and 2.
        var (design, build, test) = (Activity("Design"), Activity("Build"), Activity("Test"));
        var (pipeline, commands, container, scope) = Compose(key,
            GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(design, build, test)));
        using (container)
        using (scope)
        {
            // The first key names an activity deleted meanwhile; Design goes behind Test.
            commands.Bake(new MoveGanttActivitiesCommand(key, [StructureDimensionKey.CreateUnique(), design.StructureKey], 3)).Execute();
            // Index 3 lies past the last of the three activities, so Design goes to the end:
            // Build, Test, Design.
            Assert.Equal([["Build", "Test", "Design"]], Lanes(pipeline, key));
        }
    }

    /// <summary>
    /// Indices count activities across swimlanes: Design 0, Build 1, Test 2, so index 3 is after
    /// Test.
    /// </summary>
    [Fact]
    public void An_activity_inserted_after_the_last_one_goes_to_the_end()
    {
        var key = PageObjectKey.CreateUnique();
        var (pipeline, commands, container, scope) = Compose(key,
            GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(Activity("Design"))),
            GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(Activity("Build"), Activity("Test"))));
        using (container)
        using (scope)
        {
            // The new activity lands in the second swimlane, behind Test, rather than starting a
            // new swimlane.
            commands.Bake(new InsertGanttActivityCommand(key, 3)).Execute();
            // An inserted activity gets the description "Description".
            Assert.Equal([["Design"], ["Build", "Test", "Description"]], Lanes(pipeline, key));
        }
    }

    /// <summary>
    /// Design is the first activity, so one activity up has no target; the process must keep both
    /// its activity and its dates.
    /// </summary>
    [Fact]
    public void A_gantt_process_moved_above_the_first_activity_stays_where_it_was()
    {
        var key = PageObjectKey.CreateUnique();
        var start = new DateTime(2026, 3, 2);
        var review = new GanttProcess(GanttProcessKey.CreateUnique(), start, start.AddDays(5), Text.FromString("Review"));
        // The with expression gives Design a single Review process and keeps its other values.
        var design = Activity("Design") with { Processes = FunctionalList.Create(review) };
        var (pipeline, commands, container, scope) = Compose(key,
            GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(design, Activity("Build"))));
        using (container)
        using (scope)
        {
            // One day later and one activity up, where there is no activity: the move is refused.
            commands.Bake(new MoveGanttElementsCommand(key, [(review.Key, start.AddDays(1), start.AddDays(6))], -1)).Execute();
            // Comparing against the original record checks the dates too, so the one-day shift was
            // not applied either.
            Assert.Equal([review], Gantt(pipeline, key).Swimlanes[0].Activities[0].Processes);
        }
    }

    /// <summary>
    /// The quarters separator command must send exactly one action metric, under its own id.
    /// </summary>
    [Fact]
    public void Setting_the_quarters_separator_is_counted_under_its_own_usage_metric()
    {
        var key = PageObjectKey.CreateUnique();
        var metrics = new RecordedMetrics();
        var (_, commands, container, scope) = Compose(key, metrics,
            GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(Activity("Design"))));
        using (container)
        using (scope)
        {
            // This command takes the value before the object key, unlike the move and insert
            // commands.
            commands.Bake(new SetGanttAxisGranularityQuartersSeparatorCommand(true, key)).Execute();
            // Exactly one metric, with the fixed id of this command.
            Assert.Equal([new Guid("860383A9-F55C-4288-B6BC-EF3CC955BE17")], metrics.Actions);
        }
    }

    /// <summary>
    /// Showing the weeks level must send exactly one action metric, under its own id.
    /// </summary>
    [Fact]
    public void Showing_the_weeks_level_is_counted_under_its_usage_metric()
    {
        var key = PageObjectKey.CreateUnique();
        var metrics = new RecordedMetrics();
        var (_, commands, container, scope) = Compose(key, metrics,
            GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(Activity("Design"))));
        using (container)
        using (scope)
        {
            // True shows the weeks level.
            commands.Bake(new SetGanttAxisWeeksGranularityCommand(true, key)).Execute();
            // Exactly one metric, with the fixed id of this command.
            Assert.Equal([new Guid("29F406F9-F659-4660-BE83-3DC34201BC53")], metrics.Actions);
        }
    }

    /// <summary>
    /// Calls the process directly on the Gantt object, so neither the command container nor the
    /// history takes part.
    /// </summary>
    [Fact]
    public void A_gantt_process_moved_below_the_last_activity_by_the_elements_process_stays_where_it_was()
    {
        var key = PageObjectKey.CreateUnique();
        var start = new DateTime(2026, 3, 2);
        var review = new GanttProcess(GanttProcessKey.CreateUnique(), start, start.AddDays(5), Text.FromString("Review"));
        var build = Activity("Build") with { Processes = FunctionalList.Create(review) };
        var (pipeline, _, container, scope) = Compose(key,
            GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(Activity("Design"), build)));
        using (container)
        using (scope)
        {
            // The object as the pipeline holds it after Compose, before any command.
            var gantt = (GanttObject)pipeline.LastResult.Project.Document.Pages.Single().Objects.Single(x => x.Key == key);

            // One activity down from the last one, where there is no activity: the move is refused.
            var moved = new MoveGanttElementsProcess([(review.Key, start.AddDays(1), start.AddDays(6))], 1).Resolve(gantt);
            // Build, at index 1, still holds the unchanged Review: below the last activity there
            // is nothing to move to.
            Assert.Equal([review], moved.Structure.Swimlanes[0].Activities[1].Processes);
        }
    }
}

