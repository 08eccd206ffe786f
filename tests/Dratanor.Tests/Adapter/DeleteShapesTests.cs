/*
 * Runs DeleteShapesAndGruntObjectsCommandHandler against a fake host window of three boxes, with
 * SubCommands as the command context. SubCommands sends the two sub-commands to their handlers and
 * passes itself on, so nested commands are dispatched the same way. It also counts calls to
 * EnsureHistoryStep. Every other member throws or does nothing, so any unexpected use by the
 * handlers fails the test. The test deletes shapes 1 and 3 and expects only shape 2 to remain, in
 * one history step.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.History;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The delete tool removes the selected shapes from the host slide through its sub-commands.
/// </summary>
public sealed class DeleteShapesTests
{
    /// <summary>Hands each sub-command to its handler, as the command container does, and counts history steps.</summary>
    private sealed class SubCommands : ICommandContext
    {
        /// <summary>
        /// Counts EnsureHistoryStep calls; the test expects exactly one for the whole deletion.
        /// </summary>
        public int Steps;

        public void Execute<TCommand>(TCommand command)
        {
            switch (command)
            {
                case DeleteShapesCommand shapes: new DeleteShapesCommandHandler().Execute(shapes, this); break;
                case DeletePageObjectsCommand pageObjects: new DeletePageObjectsCommandHandler().Execute(pageObjects, this); break;
                // Any other command type throws, naming the type, so a new sub-command shows up as
                // a failure.
                default: throw new NotSupportedException(typeof(TCommand).Name);
            }
        }

        public void EnsureHistoryStep() => Steps++;
        public IStatefulCommandHandlerContainer Commands => throw new NotSupportedException();
        /// <summary>
        /// The context carries no data, and TrackData ignores what it is given.
        /// </summary>
        public ImmutableDictionary<string, string> Data => ImmutableDictionary<string, string>.Empty;
        public Task ExecuteAsync<TCommand>(TCommand command) => throw new NotSupportedException();
        public void Run(Action progress, Action regress) => throw new NotSupportedException();
        public void Run(IHistoryTransition transition) => throw new NotSupportedException();
        public void Run(IProcess<Project, Project> process) => throw new NotSupportedException();
        public void Run(IProcess<ProjectResult, Project> process) => throw new NotSupportedException();
        public void Run(ISelectionProcess selectionProcess) => throw new NotSupportedException();
        public void TrackData(string key, string value) { }
    }

    [Fact]
    public void Deleting_shapes_removes_them_from_the_host_slide_and_keeps_the_others()
    {
        // Three boxes with ids 1, 2 and 3 on the host's slide.
        var host = new HostWindow(HostWindow.Box(1, 10, 10, 50, 20), HostWindow.Box(2, 100, 40, 30, 30), HostWindow.Box(3, 200, 80, 40, 40));
        var commands = new SubCommands();

        // No page object keys are passed, so only host shapes are selected for deletion.
        new DeleteShapesAndGruntObjectsCommandHandler().Execute(new DeleteShapesAndGruntObjectsCommand(
            new Maybe<ISlide>(host.Window.ActiveSlide), host.Shapes(1, 3), Enumerable.Empty<PageObjectKey>()), commands);

        // The deck's slide and the window's active slide are both checked, so the deletion must
        // show through both views of the shapes.
        Assert.Equal(new[] { 2 }, HostDeck.ShapesOf(host.Deck.Slides[0]).Select(x => x.Id));
        Assert.Equal(new[] { 2 }, host.Window.ActiveSlide.Shapes.Select(x => x.Id));
        Assert.Equal(1, commands.Steps);
    }
}
