/*
 * Builds and draws the map element for a category axis. Create collects the label elements from an
 * arrange map and computes one bounding rectangle covering the baseline and those labels, then
 * hands everything to the private constructor. Render yields the baseline as a line artifact and
 * then the tick marks. RenderTickmarks takes the tick positions from the axis positioning result
 * and keeps only those between the baseline ends. It routes them to the horizontal or vertical
 * helper, and each helper calls RenderTick once per position.
 */
using Dratanor.Oak.Core.Enums;
using Dratanor.Elements.Primitives;
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Elements.Artifacts;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class CategoryAxisMapElement : ICategoryAxisMapElement
{
    /// <summary>
    /// Tick length on each side of the baseline; with both Inside and Outside set, a tick spans 6
    /// units across the baseline.
    /// </summary>
    public static readonly double s_tickmarkLength = 3f;
    IAxisVisual IAxisMapElement.AxisVisual => AxisVisual;

    public ChartLabel AxisTitle => AxisVisual.AxisTitle;

    public ICategoryAxisVisual AxisVisual { get; }

    public Point BaselineMaxPoint { get; }

    public Point BaselineMinPoint { get; }

    public Rectangle BoundingBox => Bounds;
    public Rectangle Bounds { get; }

    public CategoryAxis CategoryAxis { get; }

    public ChartDirection ChartDirection { get; }

    public ClusteredGapGizmoData ClusteredGapGizmo { get; }

    public GapGizmoData GapGizmo { get; }

    public double LineThickness => AxisVisual.Style.LineThickness;

    /// <summary>
    /// Visibility depends on thickness alone, so a zero or negative thickness counts as hidden.
    /// </summary>
    public bool LineVisible => AxisVisual.Style.LineThickness > 0;

    public Dratanor.Elements.Primitives.Position Position => ChartDirection == ChartDirection.Horizontal
                ? Dratanor.Elements.Primitives.Position.Left
                : Dratanor.Elements.Primitives.Position.Top;
    /// <summary>
    /// No primitive rectangles are reported, even though Bounds covers the baseline and the labels.
    /// </summary>
    public IEnumerable<Rectangle> Primitives => [];

    public static CategoryAxisMapElement Create(CategoryAxis categoryAxis, PlotArrangeMap labelMap, ChartDirection chartDirection, ICategoryAxisVisual axisVisual, Point baselineMinPoint, Point baselineMaxPoint, GapGizmoData gapGizmo, ClusteredGapGizmoData clusteredGapGizmo)
    {
        // Calculate bounding box from baseline and all labels
        ImmutableList<LabelMapElement> labelElements = labelMap
            .OfType<LabelMapElement>()
            .ToImmutableList();

        // Only the LabelMapElement entries of the map widen the bounds; any other element type in
        // it is ignored.
        Rectangle boundingBox = CalculateBounds(baselineMinPoint, baselineMaxPoint, axisVisual.Style.LineThickness, labelElements);

        return new CategoryAxisMapElement(categoryAxis, chartDirection, axisVisual, baselineMinPoint, baselineMaxPoint, gapGizmo, clusteredGapGizmo, boundingBox);
    }

    /// <summary>
    /// Example: points (10,50) and (110,50) with thickness 0 use an effective thickness of 1. That
    /// gives a rectangle at (9.5, 49.5) of size 101 by 1, which is then grown to enclose each
    /// label's Bounds. With no labels it is returned unchanged.
    /// </summary>
    private static Rectangle CalculateBounds(Point minPoint, Point maxPoint, double lineThickness, ImmutableList<LabelMapElement> labels)
    {
        // Ensure minimum line thickness for bounds calculation (at least 1px)
        double effectiveLineThickness = Math.Max(lineThickness, 1);

        // Taking min and max lets callers pass the baseline ends in either order.
        double minX = Math.Min(minPoint.X, maxPoint.X);
        double minY = Math.Min(minPoint.Y, maxPoint.Y);
        double maxX = Math.Max(minPoint.X, maxPoint.X);
        double maxY = Math.Max(minPoint.Y, maxPoint.Y);

        // Add half line thickness on each side for the line itself
        Rectangle bounds = new Rectangle(
            minX - effectiveLineThickness / 2,
            minY - effectiveLineThickness / 2,
            maxX - minX + effectiveLineThickness,
            maxY - minY + effectiveLineThickness);

        // Expand to include all label bounds
        bounds = labels.Aggregate(bounds, (b, a) => b.SurroundingRectangle(a.Bounds));

        return bounds;
    }

    private CategoryAxisMapElement(CategoryAxis categoryAxis, ChartDirection chartDirection, ICategoryAxisVisual axisVisual, Point baselineMinPoint, Point baselineMaxPoint, GapGizmoData gapGizmo, ClusteredGapGizmoData clusteredGapGizmo, Rectangle bounds)
    {
        CategoryAxis = categoryAxis;
        ChartDirection = chartDirection;
        AxisVisual = axisVisual;
        BaselineMinPoint = baselineMinPoint;
        BaselineMaxPoint = baselineMaxPoint;
        GapGizmo = gapGizmo;
        ClusteredGapGizmo = clusteredGapGizmo;
        Bounds = bounds;
    }

    /// <summary>
    /// Positions arrive relative to the baseline start, so adding BaselineMinPoint.X restores the
    /// absolute x. The y value stays on the baseline, and ticks run along Vector.Down.
    /// </summary>
    private IEnumerable<IRenderArtifact> RenderHorizontalTickmarks(IEnumerable<double?> tickmarkPositions, CategoryAxisStyle style, Vector offset)
    {
        foreach (double? relativePosition in tickmarkPositions)
        {
            if (relativePosition != null)
            {
                double x = BaselineMinPoint.X + relativePosition.Value + offset.X;
                double y = BaselineMinPoint.Y + offset.Y;
                foreach (IRenderArtifact artifact in RenderTick(x, y, style, Vector.Down))
                {
                    yield return artifact;
                }
            }
        }
    }

    /// <summary>
    /// Returns an empty sequence when the style's tick position is None. Otherwise it uses the X
    /// range for horizontal charts and the Y range for others. Example: a horizontal baseline from
    /// x=10 to x=110 with positions 5, 30, null and 120 keeps only 30. That value becomes 20
    /// relative to the start and is drawn back at x=30 plus the offset.
    /// </summary>
    private IEnumerable<IRenderArtifact> RenderTickmarks(Vector offset)
    {
        CategoryAxisStyle style = AxisVisual.Style;
        if (style.TickMarkPosition == TickmarkPosition.None)
            return [];

        // If BaselineMinPoint lies past BaselineMaxPoint on this axis, the range is empty and
        // every tick is dropped.
        double minValue = ChartDirection == ChartDirection.Horizontal ? BaselineMinPoint.X : BaselineMinPoint.Y;
        double maxValue = ChartDirection == ChartDirection.Horizontal ? BaselineMaxPoint.X : BaselineMaxPoint.Y;

        // filter (and map) the values that fall within the baseline range
        IEnumerable<double?> filteredValues = CategoryAxis.AxisPositioningResult.TickmarkPositions
            .Where(x => x.HasValue && x.Value >= minValue && x.Value <= maxValue)
            .Select(x => x - minValue);

        return ChartDirection == ChartDirection.Horizontal ? RenderHorizontalTickmarks(filteredValues, style, offset) : RenderVerticalTickmarks(filteredValues, style, offset);
    }

    /// <summary>
    /// Yields zero, one or two segments starting at the baseline point. Inside runs against
    /// tickDirection and Outside along it, so with both flags the two segments meet at the
    /// baseline. Each segment has a flat start cap and a square end cap.
    /// </summary>
    private IEnumerable<IRenderArtifact> RenderTick(double x, double y, CategoryAxisStyle style, Vector tickDirection)
    {
        Point tickStart = new Point(x, y);

        IRenderArtifact RenderTick(Point tickStart, Point tickEnd) => new LineArtifact(tickStart, tickEnd, style.ZOrder, Line.Solid, style.LineThickness, style.Fill, LineCap.Flat, LineCap.Square);

        if (style.TickMarkPosition.HasFlag(TickmarkPosition.Inside))
        {
            Point tickEnd = new Point(x, y) - tickDirection * s_tickmarkLength;
            yield return RenderTick(tickStart, tickEnd);
        }

        if (style.TickMarkPosition.HasFlag(TickmarkPosition.Outside))
        {
            Point tickEnd = new Point(x, y) + tickDirection * s_tickmarkLength;
            yield return RenderTick(tickStart, tickEnd);
        }
    }

    /// <summary>
    /// Works like the horizontal helper, but x stays on the baseline, y is restored from the
    /// relative position, and ticks run along Vector.Left.
    /// </summary>
    private IEnumerable<IRenderArtifact> RenderVerticalTickmarks(IEnumerable<double?> tickmarkPositions, CategoryAxisStyle style, Vector offset)
    {
        foreach (double? relativePosition in tickmarkPositions)
        {
            if (relativePosition != null)
            {
                double x = BaselineMinPoint.X + offset.X;
                double y = BaselineMinPoint.Y + relativePosition.Value + offset.Y;
                foreach (IRenderArtifact artifact in RenderTick(x, y, style, Vector.Left))
                {
                    yield return artifact;
                }
            }
        }
    }

    /// <summary>
    /// Two elements match when their CategoryAxis values compare equal, whatever their geometry.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => other is CategoryAxisMapElement axisElement && axisElement.CategoryAxis == CategoryAxis;

    /// <summary>
    /// The baseline comes first in the sequence, then the ticks, and all share the style's z-order.
    /// The offset shifts the drawn points only, never the stored coordinates.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        CategoryAxisStyle style = AxisVisual.Style;
        yield return new LineArtifact(BaselineMinPoint + offset, BaselineMaxPoint + offset, style.ZOrder, Line.Solid, style.LineThickness, style.Fill, ChartConstants.CategoryAxisLineCap, ChartConstants.CategoryAxisLineCap);

        foreach (IRenderArtifact item in RenderTickmarks(offset))
        {
            yield return item;
        }
    }
}
