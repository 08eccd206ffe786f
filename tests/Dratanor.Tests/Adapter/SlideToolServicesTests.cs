/*
 * Checks the align and swap geometry on a selection of two boxes, using a Box record that keeps
 * its bounds and reports them as render bounds. Individual alignment moves each box to an edge or
 * centre of a reference rectangle on its own. Group alignment shifts every box by one offset taken
 * from their union. Swapping exchanges centres while keeping each size.
 */
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools;
using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools.Swap;
using Dratanor.Library.Geometry;
using Dratanor.Oak.UI.Controls;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The geometry the align and swap tools of the slide ribbon apply to the selected objects.
/// </summary>
public sealed class SlideToolServicesTests
{
    private sealed record Box(Rectangle Bounds) : IBoundsRepresentation
    {
        public Rectangle RenderBounds => Bounds;

        public IBoundsRepresentation WithBounds(Rectangle bounds) => new Box(bounds);
    }

    /// <summary>
    /// Box A is at x 100 to 140 and y 50 to 70, box B at x 200 to 260 and y 80 to 110; their union
    /// is x 100 to 260 and y 50 to 110.
    /// </summary>
    private static readonly ImmutableArray<IBoundsRepresentation> Selection = ImmutableArray.Create<IBoundsRepresentation>(
        new Box(new Rectangle(100, 50, 40, 20)),
        new Box(new Rectangle(200, 80, 60, 30)));

    private static Rectangle[] Bounds(ImmutableArray<IBoundsRepresentation> items) => items.Select(x => x.Bounds).ToArray();

    [Fact]
    public void Individual_alignment_puts_each_object_on_the_reference_edge()
    {
        var reference = new Rectangle(10, 20, 300, 200);

        Assert.Equal(new[] { new Rectangle(10, 50, 40, 20), new Rectangle(10, 80, 60, 30) },
            Bounds(new IndividualAlignmentService().Align(reference, Selection, AlignmentAnchor.Left)));
        // The reference bottom is 20 + 200 = 220, so A's y becomes 220 - 20 = 200 and B's y
        // becomes 220 - 30 = 190.
        Assert.Equal(new[] { new Rectangle(100, 200, 40, 20), new Rectangle(200, 190, 60, 30) },
            Bounds(new IndividualAlignmentService().Align(reference, Selection, AlignmentAnchor.Bottom)));
        // The reference centre is x = 10 + 150 = 160, so A's x becomes 160 - 20 = 140 and B's x
        // becomes 160 - 30 = 130.
        Assert.Equal(new[] { new Rectangle(140, 50, 40, 20), new Rectangle(130, 80, 60, 30) },
            Bounds(new IndividualAlignmentService().Align(reference, Selection, AlignmentAnchor.Center)));
    }

    [Fact]
    public void Group_alignment_moves_the_selection_as_one_and_keeps_the_gaps_between_objects()
    {
        var slide = new Rectangle(0, 0, 960, 540);

        // The union's left edge is 100, so both boxes move by -100: A to 0 and B to 100.
        Assert.Equal(new[] { new Rectangle(0, 50, 40, 20), new Rectangle(100, 80, 60, 30) },
            Bounds(new GroupAlignmentService().Align(slide, Selection, AlignmentAnchor.Left)));
        // The union's bottom is 110 and the slide's is 540, so both boxes move down by 430.
        Assert.Equal(new[] { new Rectangle(100, 480, 40, 20), new Rectangle(200, 510, 60, 30) },
            Bounds(new GroupAlignmentService().Align(slide, Selection, AlignmentAnchor.Bottom)));
        // The union's middle is 80 and the slide's is 270, so both boxes move down by 190.
        Assert.Equal(new[] { new Rectangle(100, 240, 40, 20), new Rectangle(200, 270, 60, 30) },
            Bounds(new GroupAlignmentService().Align(slide, Selection, AlignmentAnchor.Middle)));
    }

    [Fact]
    public void Nothing_selected_aligns_to_nothing()
    {
        // An empty selection gives an empty result, whatever the anchor.
        Assert.Empty(new GroupAlignmentService().Align(new Rectangle(0, 0, 10, 10), ImmutableArray<IBoundsRepresentation>.Empty, AlignmentAnchor.Right));
        Assert.Empty(new IndividualAlignmentService().Align(new Rectangle(0, 0, 10, 10), ImmutableArray<IBoundsRepresentation>.Empty, AlignmentAnchor.Top));
    }

    [Fact]
    public void Swapping_centres_each_object_on_the_others_centre_at_its_own_size()
    {
        var swapped = new SwapService().SwapCenter(Selection[0], Selection[1]);

        // A's centre is (120, 60) and B's is (230, 95). A, at 40 by 20, is centred on (230, 95),
        // which gives (210, 85); B, at 60 by 30, is centred on (120, 60), which gives (90, 45).
        Assert.Equal(new[] { new Rectangle(210, 85, 40, 20), new Rectangle(90, 45, 60, 30) }, Bounds(swapped));
    }
}
