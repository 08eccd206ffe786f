using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// A pure-data map element carrying one value axis's labels along a radar spoke: the axis and
/// its visual, the stand-in bounds, the spoke's end points (<see cref="MinPoint"/> and
/// <see cref="MaxPoint"/>), the <see cref="TickValues"/> and the spoke's syntax path.
/// </summary>
public sealed record RadarRailMapElement(
    IValueAxis ValueAxis,
    IValueAxisVisual ValueAxisVisual,
    Rectangle Bounds,
    Point MinPoint,
    Point MaxPoint,
    ImmutableArray<double> TickValues,
    ISyntaxNodePath SpokeNodePath) : ICollidablePlotElement
{
    /// <summary>
    /// Stand-in bounds: a zero-size box at <see cref="MinPoint"/>.
    /// </summary>
    public Rectangle BoundingBox =>
        new Rectangle(MinPoint.X, MinPoint.Y, 0, 0);

    /// <summary>
    /// Empty — the element takes no part in hit testing by primitives.
    /// </summary>
    public IEnumerable<Rectangle> Primitives
    {
        // With no primitives, hit testing never picks this element; BoundingBox only fixes its
        // position.
        get { return Array.Empty<Rectangle>(); }
    }

    /// <summary>
    /// Records compare by value by default, but IsSame uses identity, so two equal rails are still
    /// different elements.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other)
    {
        return ReferenceEquals(other, this);
    }
}
