/*
 * Wraps one bar of a clustered bar series so it can be placed, collided and rendered. Its bounds,
 * its single primitive and its node path all come from the BarPoint, and drawing is handed to
 * OriginClipper.
 */
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed record ClusteredBarSeriesMapElement(
        BarPoint BarPoint,
        ImmutableArray<AxisBreakVisual> AxisBreakVisuals,
        ChartDirection ChartDirection,
        IOriginClipper OriginClipper
    ) : IRenderableMapElement, ICollidablePlotElement, IBreakableBarMapElement, ISeriesMapElement
{
    public Rectangle BoundingBox => this.BarPoint.Bounds;
    public Rectangle Bounds => this.BarPoint.Bounds;
    public IEnumerable<Rectangle> Primitives
    {
        get
        {
            yield return Bounds;
        }
    }

    public ISyntaxNodePath NodePath => this.BarPoint.NodeKey;


    /// <summary>
    /// As a record, == compares all four components by value, so a separately built element with
    /// equal components counts as the same.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => other == this;

    /// <summary>
    /// Only the bar's bounds and its style's z-order, fill and border values go to the clipper,
    /// together with the offset.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        IEnumerable<IRenderArtifact> clippedByOrigin = this.OriginClipper.RenderClipped(
            this.BarPoint.Bounds,
            this.BarPoint.Style.ZOrder,
            this.BarPoint.Style.Fill,
            this.BarPoint.Style.BorderThickness,
            this.BarPoint.Style.BorderColor,
            offset
        );

        foreach (var r in clippedByOrigin)
            yield return r;
    }
}
