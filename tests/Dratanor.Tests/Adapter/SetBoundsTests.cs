/*
 * Tests the handler that sets the positions of many page objects at once. ProjectContext stands in
 * for the command context: it holds a project, replaces it with the result of each project process
 * it runs, and counts the runs. EnsureHistoryStep and TrackData do nothing and Data is empty; any
 * other member throws, so a handler that used one would fail the test. Each test builds a one-page
 * project of tables, runs the handler with a map from keys to custom positions, and reads the
 * positions back by key.
 */
using System.Collections.Immutable;
using Dratanor.History;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Data.Localization;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The page objects that a slide tool (align, distribute, same size) moves get their new bounds as
/// custom positions, in one process over the project.
/// </summary>
public sealed class SetBoundsTests
{
    /// <summary>Runs the processes a command hands it on the project it holds.</summary>
    private sealed class ProjectContext(Project project) : ICommandContext
    {
        /// <summary>
        /// Replaced after each process, so the assertions see the project with every change
        /// applied.
        /// </summary>
        public Project Project = project;
        public int ProcessesRun;

        public void Run(IProcess<Project, Project> process)
        {
            ProcessesRun++;
            Project = process.Resolve(Project);
        }

        public IStatefulCommandHandlerContainer Commands => throw new NotSupportedException();
        public ImmutableDictionary<string, string> Data => ImmutableDictionary<string, string>.Empty;
        /// <summary>
        /// Do nothing rather than throw, so the handler may call them freely.
        /// </summary>
        public void EnsureHistoryStep() { }
        public Task ExecuteAsync<TCommand>(TCommand command) => throw new NotSupportedException();
        public void Execute<TCommand>(TCommand command) => throw new NotSupportedException();
        public void Run(Action progress, Action regress) => throw new NotSupportedException();
        public void Run(IHistoryTransition transition) => throw new NotSupportedException();
        public void Run(IProcess<ProjectResult, Project> process) => throw new NotSupportedException();
        public void Run(ISelectionProcess selectionProcess) => throw new NotSupportedException();
        public void TrackData(string key, string value) { }
    }

    /// <summary>
    /// Each call gives a table with a new unique key and its default position.
    /// </summary>
    private static IPageObject Table() => TableObject.Create(PageObjectKey.CreateUnique(), LocalizationInfo.Invariant);

    /// <summary>
    /// Single throws if the key is missing or appears more than once.
    /// </summary>
    private static IPositionDefinition PositionOf(Project project, PageObjectKey key) =>
        project.Document.Pages.SelectMany(x => x.Objects).Single(x => x.Key == key).Position;

    [Fact]
    public void Moved_page_objects_take_their_new_bounds_and_the_others_stay()
    {
        var (left, middle, right) = (Table(), Table(), Table());
        var project = Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), left, middle, right));
        var context = new ProjectContext(project);
        // Align left: the middle and right tables go to the left table's edge at x = 40.
        var positions = ImmutableDictionary<PageObjectKey, IPositionDefinition>.Empty
            .Add(middle.Key, CustomPositionDefinition.Create(new Rectangle(40, 200, 120, 60)))
            .Add(right.Key, CustomPositionDefinition.Create(new Rectangle(40, 300, 80, 40)));

        // Both positions go in one command.
        new SetMultiplePositionCommandHandler().Execute(new SetMultiplePositionCommand(positions), context);

        // Two objects moved, but only one process run.
        Assert.Equal(1, context.ProcessesRun);
        Assert.Equal(new Rectangle(40, 200, 120, 60), ((CustomPositionDefinition)PositionOf(context.Project, middle.Key)).Bounds);
        Assert.Equal(new Rectangle(40, 300, 80, 40), ((CustomPositionDefinition)PositionOf(context.Project, right.Key)).Bounds);
        // The left table, not in the map, keeps its original position.
        Assert.Equal(left.Position, PositionOf(context.Project, left.Key));
    }

    [Fact]
    public void Nothing_to_move_runs_no_process_so_no_change_is_recorded()
    {
        var context = new ProjectContext(Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), Table())));

        new SetMultiplePositionCommandHandler().Execute(
            new SetMultiplePositionCommand(ImmutableDictionary<PageObjectKey, IPositionDefinition>.Empty), context);

        // An empty map runs no process, so the project is never replaced.
        Assert.Equal(0, context.ProcessesRun);
    }
}
