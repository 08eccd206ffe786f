using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Represents a mapped stacklet element for a Waterfall Series check, including its style and position.
/// </summary>
/// <param name="BarPoint">The <see cref="BarPoint"/> asociated with the underlying stacklet.</param>
/// <param name="Empty">Whether the underlying stacklet is empty.</param>
/// <param name="Crossing">Whether the underlying stacklet is crossing or not. Use to prevent the style border from being rendered in such case.</param>
/// <param name="ChartDirection">The <see cref="ChartDirection"/> used for rendering the element.</param>
/// <param name="OriginClipper">Clipped <see cref="Rectangle"/>s representations of this element.</param>
public sealed record WaterfallSeriesMapElement(
    BarPoint BarPoint,
    bool Empty,
    bool Crossing,
    ChartDirection ChartDirection,
    IOriginClipper OriginClipper,
    ImmutableArray<AxisBreakVisual> AxisBreakVisuals)
    : ISeriesMapElement, INodePathMapElement, IRenderableMapElement, ICollidablePlotElement, IBreakableBarMapElement
{
    /// <summary>
    /// Gets the total <see cref="Rectangle"/> defining the overall bounds of this mapped element.
    /// </summary>
    public Rectangle Bounds => BarPoint.Bounds;

    /// <inheritdoc />
    public Rectangle BoundingBox => Bounds;

    /// <inheritdoc />
    public IEnumerable<Rectangle> Primitives
    {
        // Collision bounds are the raw bar bounds, not the 1-unit widened rectangle used when an
        // empty bar is drawn.
        get { yield return BoundingBox; }
    }

    /// <inheritdoc />
    public ISyntaxNodePath NodePath => BarPoint.NodeKey;

    /// <inheritdoc />
    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

    /// <inheritdoc />
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        Rectangle rectangle = BarPoint.Bounds;
        BarPlotElementStyle style = BarPoint.Style;

        // If the stacklets are meant to be empty, this width should be 1, but there is a flag indicating if the stacklet is empty.
        if (ChartDirection == ChartDirection.Horizontal && rectangle.Height.IsCloseTo(0) && Empty)
        {
            // Zero-height empty bars in a horizontal chart become 1 high, e.g. a bar of width 40
            // and height 0 draws as 40 by 1.
            rectangle = new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, 1);
        }
        else if (ChartDirection == ChartDirection.Vertical && rectangle.Width.IsCloseTo(0) && Empty)
        {
            // Zero-width empty bars in a vertical chart become 1 wide; a non-empty zero-width bar
            // is left as is.
            rectangle = new Rectangle(rectangle.Left, rectangle.Top, 1, rectangle.Height);
        }

        Pen pen = Pen.Create(style.BorderColor, style.BorderThickness);

        // Only non-crossing bars are clipped against the origin; the clipper is given the
        // unshifted rectangle and applies the offset itself.
        if (!Crossing)
        {
            return OriginClipper.RenderClipped(rectangle, style.ZOrder, style.Fill, style.BorderThickness, style.BorderColor, offset);
        }

        // Crossing bars are drawn unclipped at the offset position with fill and border pen.
        return [new RectangleArtifact(rectangle.Offset(offset), style.ZOrder, style.Fill, pen, null)];
    }
}
