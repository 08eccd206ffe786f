/*
 * Runs a Gantt column move through a stateful command container built as the PowerPoint adapter
 * builds it, with handlers resolved from a SimpleInjector scope holding the core assembly's
 * generated registrations. Stub collaborators keep licence capabilities disabled, drop progress
 * reports and give project results with no pages, so the test reads columns straight from the
 * project in the pipeline's last result. After the move it undoes and redoes through the shared
 * history stack, then moves a column to the end, so each assertion depends on the state the
 * previous step left.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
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
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Pipelines;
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
/// The Gantt column move of Commands (MoveGanttColumnsCommand, registered by the generated list) run through the
/// command container as the output adapter's factory joins it, then undone and redone through the history.
/// </summary>
public sealed class GanttColumnCommandTests
{
    /// <summary>
    /// Licence evaluator factory whose evaluators all report CanExecute as false; nothing in it
    /// ever raises CanExecuteChanged.
    /// </summary>
    private sealed class NoLicenceYet : ILicenseCapabilityEvaluatorFactory
    {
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

    /// <summary>
    /// Progress recorder whose recordings ignore every report and hold nothing to clean up.
    /// </summary>
    private sealed class NoProgressDisplay : IProgressRecorder
    {
        private sealed class Recording : IProgressRecording
        {
            public void Report(ProgressState progress) { }
            public void Dispose() { }
        }

        public IProgressRecording Record() => new Recording();
    }

    /// <summary>
    /// Project process that keeps the document but yields no page results, so nothing is rendered.
    /// </summary>
    private sealed class PagesOnly : IProcess<Project, ProjectResult>
    {
        public ProjectResult Resolve(Project project) => new(project,
            new DataServiceCollectionResult(ImmutableDictionary<DataServiceKey, DataServiceResult>.Empty),
            new DocumentResult(project.Document, FunctionalList<PageResult>.Empty));
    }

    /// <summary>
    /// Column keys, in chart order, of the object with the given key; Single throws unless the
    /// project has exactly one page and one object with that key.
    /// </summary>
    private static StructureDimensionKey[] Columns(ProjectPipeline pipeline, PageObjectKey key) =>
        ((GanttObject)pipeline.LastResult.Project.Document.Pages.Single().Objects.Single(x => x.Key == key)).Structure.Columns
            .Select(x => x.StructureKey).ToArray();

    [Fact]
    public void Gantt_columns_moved_before_another_keep_their_order_and_the_move_is_one_step_that_undo_and_redo_walk()
    {
        var start = new DateTime(2026, 3, 2);
        var hidden = new DateAxisGranularityLevel(Show: false, Separator: false, Shade: false);
        // Starts as description, plot, responsible, comment; the static keys in the tuple further
        // down name these same columns.
        var structure = new GanttStructure(
            ImmutableList.Create(GanttColumn.CreateActivityDescriptionColumn(), GanttColumn.CreatePlotColumn(),
                GanttColumn.CreateActivityResponsibleColumn(), GanttColumn.CreateActivityCommentColumn()),
            ImmutableList<GanttSwimlane>.Empty,
            ImmutableList<GanttMilestone>.Empty,
            ImmutableList<GanttBracket>.Empty,
            new DateAxisSettings(ModableValue.Create(start, AxisValueMode.Automatic), ModableValue.Create(start, AxisValueMode.Automatic),
                new DateAxisGranularity(hidden, hidden, hidden, hidden, hidden, AutomaticSeparators: true, AutomaticShades: true),
                ShadeWeekends: false, ShowWeekends: true));
        var key = PageObjectKey.CreateUnique();
        var gantt = GanttObject.Create(key, structure, LocalizationInfo.Invariant, PageColorSchemePointer.Create(), StaticGanttObjectStyle.Empty);
        var projectPipeline = new ProjectPipeline(Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), gantt)), new PagesOnly());
        var selectionPipeline = new SelectionPipeline(projectPipeline, new ResultInspector(projectPipeline, new ResultInspection()), new ApplicationLogger());
        var history = new HistoryStack();
        using var container = new Container();
        // Scoped registrations resolve only inside the scope begun below, which stays open for the
        // whole test.
        container.Options.DefaultScopedLifestyle = new AsyncScopedLifestyle();
        // The handlers as the composition registers them: the core's generated registrations (the other handlers'
        // services are not here, so the container is not verified as a whole).
        container.Options.EnableAutoVerification = false;
        container.Grunt_RegisterFrom_DratanorOakCoreAssembly();
        using var scope = AsyncScopedLifestyle.BeginScope(container);
        // Every command gets a new PowerPointCommandContext over the same two pipelines and
        // history stack, so the move edits this project and lands in this history.
        var commands = new StatefulCommandHandlerContainer<ICommandContext>(
            inner => () => new PowerPointCommandContext(selectionPipeline, projectPipeline, history, inner),
            new ScopedDependencyFactory(scope),
            new NoProgressDisplay(),
            new EmptyMetricsTracker(),
            new CommandEvaluatorResolver(new NoLicenceYet()),
            new AsyncCommandHandlerAdapterProvider(new Dratanor.Oak.Core.DefaultTopLevelExceptionHandler()));

        var (description, plot, responsible, comment) =
            (GanttColumn.DescriptionColumnKey, GanttColumn.PlotColumnKey, GanttColumn.ResponsibleColumnKey, GanttColumn.CommentColumnKey);

        // Named comment first, description second: they move in their order on the chart, in front of the plot.
        commands.Bake(new MoveGanttColumnsCommand(key, [comment, description], plot)).Execute();
        Assert.Equal([description, comment, plot, responsible], Columns(projectPipeline, key));
        // Moving two columns is a single history step.
        Assert.Equal(1, history.CurrentCount);

        history.Undo();
        // Undo restores the starting order.
        Assert.Equal([description, plot, responsible, comment], Columns(projectPipeline, key));

        history.Redo();
        // Redo brings back the moved order.
        Assert.Equal([description, comment, plot, responsible], Columns(projectPipeline, key));

        // No column to go before: to the end.
        commands.Bake(new MoveGanttColumnsCommand(key, [plot], null)).Execute();
        // With a null target, plot leaves its place and the rest close up: description, comment,
        // responsible, plot.
        Assert.Equal([description, comment, responsible, plot], Columns(projectPipeline, key));
    }
}
