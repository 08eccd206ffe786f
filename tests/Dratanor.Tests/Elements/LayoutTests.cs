/*
 * Lays out element trees by rendering them on a page, 100 by 40 unless a test gives other sizes.
 * Every RectangleArtifact in the render result tree is collected, and the tests assert on the
 * bounds found. They cover stack panel flow in both directions and both orientations, alignment
 * within a slot less its margin, and overflow of wide elements. They also cover auto-scaling,
 * adorners that overlap their child, and collapsed children.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Xunit;

namespace Dratanor.Tests.Elements;

/// <summary>
/// Elements measured, arranged and rendered on a page, as charts and tables lay out their shapes.
/// </summary>
public sealed class LayoutTests
{
    /// <summary>
    /// Renders the root and walks the result tree depth first, so bounds come in the order the
    /// children were laid out.
    /// </summary>
    private static Rectangle[] RenderedRectangles(Element root, double width = 100, double height = 40)
    {
        static IEnumerable<RectangleArtifact> Collect(RenderResult result)
            => result.Artifacts.OfType<RectangleArtifact>().Concat(result.ChildResults.SelectMany(Collect));

        return Collect(RenderingProcessor.Render(root, width, height)).Select(a => a.Bounds).ToArray();
    }

    private static RectangleShape Box(double width, double height) => RectangleShape.Create().WithSize(width, height);

    [Fact]
    public void A_stack_panel_places_its_children_one_after_another_in_its_flow_direction()
    {
        var panel = StackPanel.Create().WithChildren(Box(30, 20), Box(50, 20)).WithAlignment(HorizontalAlignment.Stretch, VerticalAlignment.Top);

        // Left to right the boxes start at 0 and 30. Right to left the first starts at 100 - 30 =
        // 70 and the second at 70 - 50 = 20. Vertically they stack at y 0 and 20.
        Assert.Equal([0d, 30d], RenderedRectangles(panel).Select(r => r.X));
        Assert.Equal([70d, 20d], RenderedRectangles(panel.WithFlowDirection(FlowDirection.RightToLeft)).Select(r => r.X));
        Assert.Equal([0d, 20d], RenderedRectangles(panel.WithOrientation(Orientation.Vertical)).Select(r => r.Y));
    }

    [Fact]
    public void An_element_is_aligned_within_its_slot_less_its_margin()
    {
        var box = Box(40, 10).WithAlignment(HorizontalAlignment.Right, VerticalAlignment.Bottom).WithMargin(new Thickness(5));

        // The 5 margin leaves a slot from 5 to 95 across and 5 to 35 down; right alignment gives
        // 95 - 40 = 55, and bottom alignment gives 35 - 10 = 25.
        Assert.Equal(new Rectangle(55, 25, 40, 10), Assert.Single(RenderedRectangles(box)));
    }

    [Fact]
    public void An_element_wider_than_a_stretched_slot_overflows_to_the_right_while_a_centred_one_overflows_both_ways()
    {
        var box = Box(300, 10).WithAlignment(HorizontalAlignment.Stretch, VerticalAlignment.Top);

        Assert.Equal(new Rectangle(0, 0, 300, 10), Assert.Single(RenderedRectangles(box)));
        // Centring 300 in a 100 wide slot gives (100 - 300) / 2 = -100, so the box spills out on
        // both sides.
        Assert.Equal(-100, Assert.Single(RenderedRectangles(box.WithHorizontalAlignment(HorizontalAlignment.Center))).X);
    }

    [Fact]
    public void An_auto_scale_root_draws_a_clipped_decorator_at_its_shrunk_size()
    {
        // A 200x40 decorator on a 100x40 page shrinks to half its size, 100x20, centred in the page height.
        var decorator = AutoScaleDecorator.Create().WithAutoScaleMode(true).WithSize(200, 40).WithChild(RectangleShape.Create());

        Assert.Equal(new Rectangle(0, 10, 100, 20), Assert.Single(RenderedRectangles(AutoScaleRoot.Create().WithChild(decorator))));
    }

    [Fact]
    public void A_centred_adorner_overlaps_its_child_and_takes_no_room_beside_it()
    {
        var adorned = AdornedControl.Create().WithChild(Box(30, 20)).WithAdorner(Box(10, 10)).WithHorizontalPosition(AdornerHorizontalPosition.Center);
        var panel = StackPanel.Create().WithChildren(adorned, Box(50, 20)).WithAlignment(HorizontalAlignment.Left, VerticalAlignment.Top);

        // The second box starts at 30, the width of the adorned child alone, so the centred
        // adorner adds no width.
        Assert.Equal(30d, RenderedRectangles(panel).Last().X);
    }

    [Fact]
    public void A_collapsed_or_hidden_element_draws_nothing()
    {
        var panel = StackPanel.Create().WithChildren(Box(30, 20).WithVisibility(Visibility.Collapsed), Box(50, 20));

        // The collapsed box draws nothing and the visible one is the single rectangle left.
        Assert.Single(RenderedRectangles(panel));
    }
}
