/*
 * Runs Gantt and table commands end to end through a StatefulCommandHandlerContainer backed by a
 * SimpleInjector container, and checks the steps they leave on a HistoryStack. Session owns the
 * container, its async scope, the ProjectPipeline holding the current project, and the history.
 * Each test builds a project, bakes a command through Session.Commands and runs it. It then reads
 * the changed structure back from the pipeline's last result. The licence evaluators never enable
 * anything, so TryExecute refuses while Execute still runs the handler. Undo and redo are called
 * directly on the history, and their effect is read from the pipeline.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Localization;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.History;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.WebApi.Models;
using SimpleInjector;
using SimpleInjector.Lifestyles;
using Xunit;

namespace Dratanor.Tests.OakCore.Commands;

/// <summary>
/// Commands run through the command container as the output adapter's factory builds it: each one
/// resolved from the scoped container, run in a PowerPoint command context, and recorded as one step
/// of the history stack, which undo and redo walk back and forth.
/// </summary>
public sealed class CommandHistoryTests
{
    // No licence state has arrived: every capability evaluator stays disabled, as the licence's
    // evaluators do until the licence manager publishes a state.
    private sealed class NoLicenceYet : ILicenseCapabilityEvaluatorFactory
    {
        /// <summary>
        /// Every evaluator answers false, and nothing in this class raises CanExecuteChanged, so
        /// the answer never changes for the life of a test.
        /// </summary>
        private sealed class Disabled(LicenseCapability capability) : ILicenseCapabilityEvaluator
        {
            private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
            public LicenseCapability Capability { get; } = capability;
            public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();
            public bool CanExecute() => false;
            public void Dispose() { }
        }

        public ILicenseCapabilityEvaluator Create(LicenseCapability capability) => new Disabled(capability);
        public void Dispose() { }
    }

    // The host's progress display.
    private sealed class NoProgressDisplay : IProgressRecorder
    {
        private sealed class Recording : IProgressRecording
        {
            public void Report(ProgressState progress) { }
            public void Dispose() { }
        }

        /// <summary>
        /// Each Record call hands out a recording that ignores every report and has nothing to
        /// release.
        /// </summary>
        public IProgressRecording Record() => new Recording();
    }

    // The project's pages, results without rendering.
    private sealed class PagesOnly : IProcess<Project, ProjectResult>
    {
        /// <summary>
        /// Builds the result without resolving any page: the data service results are empty and the
        /// document result holds no page results.
        /// </summary>
        public ProjectResult Resolve(Project project) => new(project,
            new DataServiceCollectionResult(ImmutableDictionary<DataServiceKey, DataServiceResult>.Empty),
            new DocumentResult(project.Document, FunctionalList<PageResult>.Empty));
    }

    private sealed class Session : IDisposable
    {
        private readonly Container _container = new();
        private readonly Scope _scope;

        public Session(Project project)
        {
            // Scoped registrations need an ambient scope; the AsyncScopedLifestyle scope begun
            // below is the one every command resolves its handlers from.
            _container.Options.DefaultScopedLifestyle = new AsyncScopedLifestyle();
            // The handlers as the composition registers them (the others' services are not here, so the container is
            // not verified as a whole).
            _container.Options.EnableAutoVerification = false;
            // Grunt_RegisterFrom_DratanorOakCoreAssembly adds the handlers. IResultInspector is
            // registered by hand afterwards because it needs this session's pipeline.
            _container.Grunt_RegisterFrom_DratanorOakCoreAssembly();
            // The lambda reads ProjectPipeline only when the service is resolved. It therefore
            // sees the pipeline assigned further down, even though the registration comes first.
            _container.Register<IResultInspector>(() => new ResultInspector(ProjectPipeline!, new ResultInspection()), Lifestyle.Scoped);
            // All registrations come before the scope begins, and the scope lives until Dispose,
            // so every command the session runs resolves from this one scope.
            _scope = AsyncScopedLifestyle.BeginScope(_container);

            ProjectPipeline = new ProjectPipeline(project, new PagesOnly());
            // The context factory builds a new PowerPointCommandContext for each run over this
            // session's pipeline and History. Every executed command therefore records into the
            // same HistoryStack that the tests undo and redo.
            Commands = new StatefulCommandHandlerContainer<ICommandContext>(
                commands => () => new PowerPointCommandContext(null!, ProjectPipeline, History, commands),
                new ScopedDependencyFactory(_scope),
                new NoProgressDisplay(),
                new EmptyMetricsTracker(),
                new CommandEvaluatorResolver(new NoLicenceYet()),
                new AsyncCommandHandlerAdapterProvider(new Dratanor.Oak.Core.DefaultTopLevelExceptionHandler()));
        }

        public ProjectPipeline ProjectPipeline { get; }
        /// <summary>
        /// The history starts empty, so CurrentStep is null until a command has run.
        /// </summary>
        public HistoryStack History { get; } = new();
        public StatefulCommandHandlerContainer<ICommandContext> Commands { get; }

        /// <summary>
        /// Reads the table from the pipeline's last result on every call, so it reflects the most
        /// recent command, undo or redo. Single throws if the page holds no object with the key.
        /// </summary>
        public Structure Table(PageObjectKey key) =>
            (Structure)((TableObject)ProjectPipeline.LastResult.Project.Document.Pages.Single().Objects.Single(x => x.Key == key)).Structure;

        public GanttStructure Gantt(PageObjectKey key) =>
            ((GanttObject)ProjectPipeline.LastResult.Project.Document.Pages.Single().Objects.Single(x => x.Key == key)).Structure;

        /// <summary>
        /// The scope ends before the container it belongs to.
        /// </summary>
        public void Dispose()
        {
            _scope.Dispose();
            _container.Dispose();
        }
    }

    // A Gantt chart of one activity with a milestone, showing the description, responsible and plot columns.
    private static (Project Project, PageObjectKey Key, GanttMilestoneKey Milestone) GanttProject()
    {
        // The activity's one process runs ten days from the start, and the milestone sits at its
        // end, centred on the activity.
        var start = new DateTime(2026, 3, 2);
        var activity = new GanttActivity(StructureDimensionKey.CreateUnique(), Text.FromString("Design"), Text.Empty, Text.FromString("Ada"),
            FunctionalList.Create(new GanttProcess(GanttProcessKey.CreateUnique(), start, start.AddDays(10), Text.FromString("Draft"))),
            FunctionalList<GanttBar>.Empty, 0);
        var milestone = new GanttMilestone(GanttMilestoneKey.CreateUnique(), start.AddDays(10),
            new GanttActivityMilestonePosition(activity.StructureKey, GanttMilestoneLocation.Center), Text.FromString("Review"));
        // Every granularity level is hidden, and both ends of the date axis are automatic at the
        // start date.
        var hidden = new DateAxisGranularityLevel(Show: false, Separator: false, Shade: false);
        var dateAxis = new DateAxisSettings(
            ModableValue.Create(start, AxisValueMode.Automatic),
            ModableValue.Create(start, AxisValueMode.Automatic),
            new DateAxisGranularity(hidden, hidden, hidden, hidden, hidden, AutomaticSeparators: true, AutomaticShades: true),
            ShadeWeekends: false, ShowWeekends: true);
        var structure = new GanttStructure(
            ImmutableList.Create(GanttColumn.CreateActivityDescriptionColumn(), GanttColumn.CreateActivityResponsibleColumn(), GanttColumn.CreatePlotColumn()),
            ImmutableList.Create(GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(activity))),
            ImmutableList.Create(milestone),
            ImmutableList<GanttBracket>.Empty,
            dateAxis);
        var key = PageObjectKey.CreateUnique();
        var gantt = GanttObject.Create(key, structure, LocalizationInfo.Invariant, PageColorSchemePointer.Create(), StaticGanttObjectStyle.Empty);
        return (Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), gantt)), key, milestone.Key);
    }

    // A table of three rows whose first row was made a header.
    private static (Project Project, PageObjectKey Key) TableProject()
    {
        var data = new PipelineData(EmbeddedData.CreateEmpty(1, 3));
        // The rows are derived from the three data rows with deterministic keys. The header change
        // can therefore name the first row by the key computed the same way.
        var rows = Structure.Default.RowStructure.GenerateDerived(data.Rows, Structure.GenerateDeterministicStructureKey)
            .ChangeDimensionTypes([Structure.GenerateDeterministicStructureKey(data.Rows[0].Key)], DimensionType.Header);
        var key = PageObjectKey.CreateUnique();
        var table = TableObject.Create(key, LocalizationInfo.Invariant)
            .WithStructure(new Structure(Structure.Default.ColumnStructure, rows, Structure.CurrentVersion));
        return (Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), table)), key);
    }

    private static StructureDimensionKey[] Columns(GanttStructure gantt) => gantt.Columns.Select(x => x.StructureKey).ToArray();

    [Fact]
    public void A_hidden_gantt_column_is_one_history_step_that_undo_and_redo_walk_back_and_forth()
    {
        var (project, key, _) = GanttProject();
        using var session = new Session(project);
        var all = Columns(session.Gantt(key));

        // The licence has not granted editing yet: the command refuses and nothing is recorded.
        var hide = session.Commands.Bake(new SetGanttColumnVisibilityCommand(key, GanttColumn.ResponsibleColumnKey, false));
        // TryExecute reports the refusal as false rather than throwing, and neither the Gantt nor
        // the history changes.
        Assert.False(hide.TryExecute());
        Assert.Equal(all, Columns(session.Gantt(key)));
        Assert.Null(session.History.CurrentStep);

        // Behind the licence check the handler runs in a context of its own.
        hide.Execute();
        var withoutResponsible = all.Where(x => x != GanttColumn.ResponsibleColumnKey).ToArray();
        Assert.Equal(withoutResponsible, Columns(session.Gantt(key)));
        // One executed command makes exactly one history step.
        Assert.Equal(1, session.History.CurrentCount);

        // Undo and redo act on the pipeline, so the Gantt read back after each one reflects the
        // step taken.
        session.History.Undo();
        Assert.Equal(all, Columns(session.Gantt(key)));

        session.History.Redo();
        Assert.Equal(withoutResponsible, Columns(session.Gantt(key)));
    }

    [Fact]
    public void Two_commands_make_two_steps_and_undo_takes_back_only_the_last()
    {
        var (project, key, milestone) = GanttProject();
        using var session = new Session(project);

        session.Commands.Bake(new SetGanttColumnVisibilityCommand(key, GanttColumn.ResponsibleColumnKey, false)).Execute();
        // The milestone deletion becomes the second step, above the column change.
        session.Commands.Bake(new DeleteGanttMilestoneCommand(key, [milestone])).Execute();
        Assert.Empty(session.Gantt(key).Milestones);

        session.History.Undo();
        var gantt = session.Gantt(key);
        // Only the deletion is undone: the milestone is back while the Responsible column stays
        // hidden.
        Assert.Equal(milestone, gantt.Milestones.Single().Key);
        Assert.DoesNotContain(GanttColumn.ResponsibleColumnKey, Columns(gantt));

        session.History.Undo();
        // The second undo reaches the first step and restores the Responsible column.
        Assert.Contains(GanttColumn.ResponsibleColumnKey, Columns(session.Gantt(key)));
    }

    [Fact]
    public void A_reset_of_a_tables_rows_is_undone_to_the_edited_rows_and_redone()
    {
        var (project, key) = TableProject();
        using var session = new Session(project);
        var edited = session.Table(key).RowStructure;

        session.Commands.Bake(new ResetRowStructureCommand(key)).Execute();
        Assert.Empty(session.Table(key).RowStructure.Dimensions);

        session.History.Undo();
        // Assert.Same shows that undo brings back the very row structure instance from before the
        // reset, not an equal rebuilt one.
        Assert.Same(edited, session.Table(key).RowStructure);
        Assert.Equal(DimensionType.Header, session.Table(key).RowStructure.Dimensions[0].DimensionType);

        session.History.Redo();
        Assert.Empty(session.Table(key).RowStructure.Dimensions);
    }

    [Fact]
    public void Resizing_the_rows_of_a_table_without_a_result_fails_and_records_nothing()
    {
        var (project, key) = TableProject();
        using var session = new Session(project);

        // The key is new and matches no object on the page, so there is no table result for the
        // command to resize.
        var resize = session.Commands.Bake(new ResizeRowsCommand(PageObjectKey.CreateUnique(), [], new Dratanor.Elements.Primitives.GridLength(2d, Dratanor.Elements.Primitives.GridUnitType.Star)));

        // Execute throws InvalidOperationException; afterwards the history has no step and the
        // pipeline still holds the same project instance.
        Assert.Throws<InvalidOperationException>(resize.Execute);
        Assert.Null(session.History.CurrentStep);
        Assert.Same(project, session.ProjectPipeline.LastResult.Project);
    }
}
