using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Grunt.Chromatics;
using Xunit;

namespace Dratanor.Tests.OakCore.Charts;

/// <summary>
/// How a chart's auxiliary lines are laid out beside what the plot already holds.
/// </summary>
public sealed class ChartLayoutTests
{
    // Connector lines are broken where they cross what they must keep clear of, as the plot vector controls
    // run LineBreakMapProcessor over the arranged map.
    [Fact]
    public void A_connector_crossing_a_track_that_holds_a_shorter_one_stays_clear_of_the_longer_track()
    {
        // A connector along y = 10 from x 0 to 100 crosses a level difference track from x 20 to 80 and,
        // within it, a shorter one from x 40 to 50.
        var connector = new ConnectorLinesMapElement(new Point(0, 10), new Point(100, 10), 0, Line.Solid, 1, Colors.Black, 10,
            Orientation.Horizontal, FunctionalList.Create(new LineSegment(new Point(0, 10), new Point(100, 10))));
        var longTrack = new LevelDifferenceTrackMapElement(new Point(20, 0), new Point(80, 0), 0, Colors.Black, 2, new VerticalPlacementInfo(10, VerticalAnchorPoint.Middle));
        var shortTrack = new LevelDifferenceTrackMapElement(new Point(40, 0), new Point(50, 0), 0, Colors.Black, 2, new VerticalPlacementInfo(10, VerticalAnchorPoint.Middle));

        var map = new LineBreakMapProcessor().Process(PlotArrangeMap.Create([connector, longTrack, shortTrack]));

        var pieces = map.OfType<ConnectorLinesMapElement>().Single().Segments;
        // No piece of the connector runs over the longer track (x 20 to 80).
        Assert.All(pieces, piece => Assert.True(piece.EndPoint.X < 20 || piece.StartPoint.X > 80, $"{piece.StartPoint.X} to {piece.EndPoint.X}"));
        Assert.Equal(2, pieces.Length);
    }

    [Fact]
    public void A_line_split_by_the_line_module_stays_clear_of_a_track_that_holds_a_shorter_one()
    {
        // A line along y = 10 from x 0 to 100 crosses a level difference track from x 20 to 80 and, within it, a
        // shorter one from x 40 to 50.
        var longTrack = new LevelDifferenceTrackMapElement(new Point(20, 0), new Point(80, 0), 0, Colors.Black, 2, new VerticalPlacementInfo(10, VerticalAnchorPoint.Middle));
        var shortTrack = new LevelDifferenceTrackMapElement(new Point(40, 0), new Point(50, 0), 0, Colors.Black, 2, new VerticalPlacementInfo(10, VerticalAnchorPoint.Middle));

        var pieces = LineModule.LineSegmentSplitByCollisionsHorizontal(
            new LineSegment(new Point(0, 10), new Point(100, 10)), PlotArrangeMap.Create([longTrack, shortTrack])).ToArray();

        // No piece of the line runs over the longer track (x 20 to 80).
        Assert.All(pieces, piece => Assert.True(piece.EndPoint.X < 20 || piece.StartPoint.X > 80, $"{piece.StartPoint.X} to {piece.EndPoint.X}"));
        Assert.Equal(2, pieces.Length);
    }

    [Fact]
    public void A_vertical_growth_rate_line_is_pushed_past_the_rightmost_area_point_by_its_margin()
    {
        // A bar area's right edge runs from (50, 0) to (70, 100), bulging out to (80, 50) between them.
        var top = new Point(50, 0);
        var bottom = new Point(70, 100);

        var xOffset = CagrArrangeModule.VerticalCalculatePushupPoint([top, new Point(80, 50), bottom], top, bottom);

        // The line from top to bottom passes y = 50 at x 60; moved right it clears the bulge by the margin of 20.
        Assert.Equal(80 + 20, 60 + xOffset, 6);
    }

    [Fact]
    public void A_level_difference_to_the_bottom_of_a_100_percent_stack_with_a_negative_segment_ends_below_zero()
    {
        // One category of a 100% column chart: a segment of 3 above the baseline and one of -1 below it.
        var category = new CategoryStacked100(0, 1, 1,
            [new ChartDataPoint(null!, 0, 0, 3, null!, null!), new ChartDataPoint(null!, 0, 1, -1, null!, null!)],
            new Thickness(0, 0, 0, 0), null!, null!);

        var value = LevelDifferenceModule.GetDataValueCoerced(new AtStackBottomUI(0), category, new LinearValueAxis(-1, 1, 0.5, 100), PlotKind.Stacked100Column);

        // The stack's bottom is the negative quarter of its span, as the stack is drawn.
        Assert.Equal(-0.25, value, 6);
    }

    [Fact]
    public void A_value_placed_on_a_downward_value_axis_with_an_offset_origin_reads_back_as_the_same_value()
    {
        // The space a vertical chart's value category axis is laid out in: values grow downward (direction 1, 1)
        // from an origin at y 120, 2 points a unit.
        var space = new HorizontalCategoricalPlotSpace(new Rectangle(0, 0, 400, 300), new Point(50, 120),
            new LinearValueAxis(0, 100, 10, 2), null!, AuxiliarySpacing.Empty, new Vector(1, 1));

        Assert.Equal(30, space.GetValueFromPosition(space.ValueUnclippedPosition(30)), 6);
    }
}
