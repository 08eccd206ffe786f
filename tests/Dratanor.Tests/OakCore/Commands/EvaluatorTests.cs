/*
 * Checks that a single-object command evaluator follows the session's selection. A two-object
 * Gantt page goes through a project pipeline whose process gives results without rendering. A
 * selection pipeline over it feeds a shared selection state, and the evaluator reads that state's
 * page-object part. Each pushed selection is followed by a check of CanExecute and of how often
 * CanExecuteChanged fired, so the order of pushes is the scenario itself.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Localization;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Pipelines;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Theming;
using Xunit;

namespace Dratanor.Tests.OakCore.Commands;

/// <summary>
/// An evaluator follows the session's selection as the selection pipeline and the shared selection
/// state hand it on.
/// </summary>
public sealed class EvaluatorTests
{
    // Each page object gets a result without rendering, so the selection process finds it.
    private sealed class Unrendered : IProcess<Project, ProjectResult>
    {
        /// <summary>
        /// Wraps every object of every page in an ErrorPageObjectResult with an empty list, keeping
        /// page and object order, and gives no data service results.
        /// </summary>
        public ProjectResult Resolve(Project project) => new(project,
            new DataServiceCollectionResult(ImmutableDictionary<DataServiceKey, DataServiceResult>.Empty),
            new DocumentResult(project.Document, project.Document.Pages.Select(page =>
                new PageResult(page, page.Objects.Select(x => (IPageObjectResult)new ErrorPageObjectResult(x, [])).ToFunctionalList(), null)).ToFunctionalList()));
    }

    /// <summary>
    /// Builds the smallest Gantt object these tests need: only the plot column and no swimlanes,
    /// milestones or brackets. Every call makes a new unique key, so two calls give two distinct
    /// objects.
    /// </summary>
    private static GanttObject Gantt()
    {
        var start = new DateTime(2026, 3, 2);
        // One level fills all five granularity slots, so no axis level is shown, separated or
        // shaded.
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

    [Fact]
    public void The_single_object_evaluator_flips_with_the_selection_and_raises_once_a_flip()
    {
        var (first, second) = (Gantt(), Gantt());
        var projectPipeline = new ProjectPipeline(Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), first, second)), new Unrendered());
        var selectionPipeline = new SelectionPipeline(projectPipeline, new ResultInspector(projectPipeline, new ResultInspection()), null!);
        // Disposed at the end of the test, after every use of the evaluator that reads its
        // PageObject part.
        using var selectionState = new SharedDynamicSelectionState(selectionPipeline);
        var evaluator = new SinglePageObjectSelectedEvaluator(selectionState.PageObject);
        var raised = 0;
        var listener = new EventListener();
        // Counts every raise, so the asserts below show the event fires only when CanExecute
        // changes value.
        listener.SubscribeStrong<ICommandEvaluator, EventArgs>(evaluator.CanExecuteChanged, (_, _) => raised++);

        // Pushes one GanttObjectSelection per object, by key; with no arguments it pushes an empty
        // page selection.
        void Select(params GanttObject[] objects) =>
            selectionPipeline.Push(PageSelection.Create(objects.Select(x => (IPageObjectSelection)new GanttObjectSelection(x.Key)).ToImmutableList()));

        Assert.False(evaluator.CanExecute());

        Select(first);
        Assert.True(evaluator.CanExecute());
        Assert.Equal(1, raised);

        // Another single object keeps the command enabled: no flip, no event.
        Select(second);
        Assert.True(evaluator.CanExecute());
        Assert.Equal(1, raised);

        Select(first, second);
        // Two objects turn it off, the second change and so the second raise.
        Assert.False(evaluator.CanExecute());
        Assert.Equal(2, raised);

        Select();
        Assert.False(evaluator.CanExecute());
        // Clearing the selection from an already disabled state changes nothing, so the count
        // stays at 2.
        Assert.Equal(2, raised);

        Select(second);
        Assert.True(evaluator.CanExecute());
        Assert.Equal(3, raised);
    }
}
