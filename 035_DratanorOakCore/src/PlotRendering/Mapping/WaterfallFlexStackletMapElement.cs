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
/// Represents a mapped stacklet element for a Waterfall Flex check, including its style and position.
/// </summary>
/// <param name="BarPoint">The <see cref="BarPoint"/> asociated with the underlying stacklet.</param>
/// <param name="IsEmpty">Whether the underlying stacklet is empty.</param>
/// <param name="IsCrossing">Whether the underlying stacklet is crossing or not. Use to prevent the style border from being rendered in such case.</param>
/// <param name="ChartDirection">The <see cref="ChartDirection"/> used for rendering the element.</param>
/// <param name="OriginClipper">Clipped <see cref="Rectangle"/>s representations of this element.</param>
public sealed record WaterfallFlexStackletMapElement(
    BarPoint BarPoint,
    bool IsEmpty,
    bool IsCrossing,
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
        // Collision uses a single rectangle equal to the bar bounds, so the widened empty bar from
        // Render is not what collision sees.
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
        if (ChartDirection == ChartDirection.Horizontal && rectangle.Height.IsCloseTo(0) && IsEmpty)
        {
            // A horizontal empty bar with zero height gets height 1 so it still draws as a visible
            // line; without the IsEmpty flag a zero-height bar stays zero.
            rectangle = new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, 1);
        }
        else if (ChartDirection == ChartDirection.Vertical && rectangle.Width.IsCloseTo(0) && IsEmpty)
        {
            // Same for vertical charts: a zero-width empty bar is widened to 1 along the width
            // only.
            rectangle = new Rectangle(rectangle.Left, rectangle.Top, 1, rectangle.Height);
        }

        Rectangle offsetRectangle = rectangle.Offset(offset);

        Pen pen = Pen.Create(style.BorderColor, style.BorderThickness);

        // Non-crossing bars go through the origin clipper, which takes the unshifted rectangle
        // plus the offset; crossing bars skip clipping and draw the whole rectangle with the
        // border pen.
        if (!IsCrossing)
        {
            return OriginClipper.RenderClipped(rectangle, style.ZOrder, style.Fill, style.BorderThickness, style.BorderColor, offset);
        }

        // The rectangle is already offset here, unlike the clipper path which receives the raw
        // rectangle and the offset separately.
        return new[] { new RectangleArtifact(offsetRectangle, style.ZOrder, style.Fill, pen, null) };
    }
}
