using Dratanor.Elements.Artifacts;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Components;
using Grunt.Chromatics;
using Xunit;

namespace Dratanor.Tests.OakCore.Charts;

/// <summary>
/// A scatter bubble that reaches past two edges of its plot space is drawn as the circle cut by both edges.
/// </summary>
public sealed class ScatterBubbleTests
{
    [Theory]
    [InlineData(95, 95)] // the bottom right corner: the right and bottom edges cut it
    [InlineData(5, 5)] // the top left corner: the left and top edges cut it
    public void A_bubble_in_a_corner_of_the_plot_keeps_its_outline_inside_the_visible_part(double x, double y)
    {
        // A bubble of radius 10 whose centre lies 5 from both edges of a 100 by 100 plot space.
        var data = new ScatterPlotComponent.ScatterSeriesData(new Rectangle(x - 10, y - 10, 20, 20),
            new ScatterPlotElementStyle(Colors.Red, Colors.Transparent, 0), null!, null!);
        var bubble = ScatterPointMapElement.Create(data, new Rectangle(0, 0, 100, 100));

        var path = Assert.IsType<PathArtifact>(Assert.Single(bubble.Render(Vector.Zero, bubble.Bounds)));

        // The path is local to the visible 15 by 15 part: every arc and chord stays in it.
        var points = path.PathGeometry.Figures.SelectMany(f => f.Segments).SelectMany(s => s switch
        {
            LineSegment line => new[] { line.StartPoint, line.EndPoint },
            ArcSegment arc => new[] { arc.StartPoint, arc.EndPoint },
            _ => []
        }).ToArray();
        Assert.NotEmpty(points);
        Assert.All(points, p => Assert.InRange(p.X, -0.001, 15.001));
        Assert.All(points, p => Assert.InRange(p.Y, -0.001, 15.001));
    }
}
