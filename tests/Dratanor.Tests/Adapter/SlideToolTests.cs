using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Data.Localization;
using Dratanor.History;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Xunit;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The slide tools that line shapes and page objects up with the key shape the user picks (align,
/// same size, gap and size) over the shapes of a host slide: what they write reaches the host's
/// shapes, and the page objects take custom positions in the project.
/// </summary>
public sealed class SlideToolTests
{
    /// <summary>
    /// Counts the history steps a tool opens (the shapes' moves are the host's to undo) and runs the
    /// processes it hands on the project it holds.
    /// </summary>
    private sealed class Steps : IHistoryCommandContext
    {
        public int Opened;
        public Project Project = Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique()));

        public void EnsureHistoryStep() => Opened++;
        public void Run(IProcess<Project, Project> process) => Project = process.Resolve(Project);
        public void Run(Action progress, Action regress) => throw new NotSupportedException();
        public void Run(IHistoryTransition transition) => throw new NotSupportedException();
        public void Run(IProjectProcess projectProcess) => throw new NotSupportedException();
        public void Run(ISelectionProcess selectionProcess) => throw new NotSupportedException();
    }

    private readonly PPT.Shape[] HostShapes =
    {
        HostWindow.Box(1, 100, 50, 200, 80),
        HostWindow.Box(2, 40, 200, 60, 30),
        HostWindow.Box(3, 500, 300, 120, 40),
    };

    private static (float Left, float Top, float Width, float Height) OnHost(PPT.Shape shape)
    {
        var members = FakeHost.Of(shape).Members;
        return ((float)members["Left"], (float)members["Top"], (float)members["Width"], (float)members["Height"]);
    }

    [Fact]
    public void Shapes_take_the_key_shapes_edges_and_size_on_the_host_slide()
    {
        var host = new HostWindow(HostShapes);
        var shapes = host.Shapes(1, 2, 3).ToImmutableArray();
        var key = new PPShape(shapes[0], true);
        var steps = new Steps();

        new AlignShapesHistoryCommandHandler().Execute(new AlignShapesHistoryCommand(shapes, key, Alignment.Right), steps);
        new AlignShapesHistoryCommandHandler().Execute(new AlignShapesHistoryCommand(shapes, key, Alignment.Middle), steps);

        // Right edges at the key's 300, vertical centres at its 90.
        Assert.Equal((100f, 50f, 200f, 80f), OnHost(HostShapes[0]));
        Assert.Equal((240f, 75f, 60f, 30f), OnHost(HostShapes[1]));
        Assert.Equal((180f, 70f, 120f, 40f), OnHost(HostShapes[2]));

        new MakeShapesSameSizeHistoryCommandHandler().Execute(new MakeShapesSameSizeHistoryCommand(shapes, key, SizeFlag.Width), steps);

        Assert.Equal((240f, 75f, 200f, 30f), OnHost(HostShapes[1]));
        Assert.Equal((180f, 70f, 200f, 40f), OnHost(HostShapes[2]));
        Assert.Equal(3, steps.Opened);
    }

    [Fact]
    public void Gap_and_size_spreads_shapes_and_page_objects_left_to_right_at_the_key_shapes_width()
    {
        var host = new HostWindow(HostShapes);
        var shapes = host.Shapes(1, 2).ToImmutableArray();
        var table = TableObject.Create(PageObjectKey.CreateUnique(), LocalizationInfo.Invariant)
            .WithPosition(CustomPositionDefinition.Create(new Rectangle(500, 300, 120, 40)));
        var steps = new Steps { Project = Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), table)) };

        // The span runs from 40 to 620; three objects 60 wide (the key's width) leave gaps of 200,
        // in the order of their centres: the small box, the wide box, the table.
        new ChangeHorizontalGapAndSizeHistoryCommandHandler().Execute(
            new ChangeHorizontalGapAndSizeHistoryCommand(shapes, ImmutableArray.Create<IPageObject>(table), new PPShape(shapes[1], true)), steps);

        Assert.Equal((40f, 200f, 60f, 30f), OnHost(HostShapes[1]));
        Assert.Equal((300f, 50f, 60f, 80f), OnHost(HostShapes[0]));
        var moved = steps.Project.Document.Pages.Single().Objects.Single(x => x.Key == table.Key);
        Assert.Equal(new Rectangle(560, 300, 60, 40), ((CustomPositionDefinition)moved.Position).Bounds);
    }

    [Fact]
    public void Tools_refuse_what_they_cannot_do_before_touching_a_shape()
    {
        var host = new HostWindow(HostShapes);
        var shapes = host.Shapes(1, 2).ToImmutableArray();
        var key = new PPShape(shapes[0], true);
        var steps = new Steps();

        // A gap needs two objects at least; a size change needs a direction.
        Assert.Throws<ArgumentException>(() => new ChangeHorizontalGapAndSizeHistoryCommand(ImmutableArray.Create(shapes[0]), ImmutableArray<IPageObject>.Empty, key));
        Assert.Throws<InvalidOperationException>(() =>
            new MakeShapesSameSizeHistoryCommandHandler().Execute(new MakeShapesSameSizeHistoryCommand(shapes, key, SizeFlag.None), steps));

        Assert.Equal(0, steps.Opened);
        Assert.Equal((40f, 200f, 60f, 30f), OnHost(HostShapes[1]));
    }
}
