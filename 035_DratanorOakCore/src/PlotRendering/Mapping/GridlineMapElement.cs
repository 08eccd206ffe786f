/*
 * Represents one gridline between two points as a renderable map element. The constructor copies
 * the colour, thickness, dash style, z-order and node path from the gridline visual into fixed
 * properties and builds the pen. The element gives no collision rectangles. Rendering yields a
 * single line artifact with both ends moved by the offset.
 */
namespace Dratanor.Oak.Core.PlotRendering.Mapping;

#region ==================== Namespaces ====================
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Plotting;
#endregion


public sealed class GridlineMapElement : IGridlineMapElement
{
    /// <summary>
    /// The pen is built once here from the visual's colour and thickness and reused by every Render
    /// call.
    /// </summary>
    public GridlineMapElement(Point start, Point end, GridlineVisual gridlineVisual, ChartDirection chartDirection)
    {
        Start   = start.ValidateArgument();
        End     = end.ValidateArgument();
        Pen = Pen.Create(gridlineVisual.LineColor, gridlineVisual.LineThickness);
        Line = gridlineVisual.LineDashStyle;
        ZOrder = gridlineVisual.ZOrder;
        NodePath = gridlineVisual.NodePath;
        LineThickness = gridlineVisual.LineThickness;
        ChartDirection = chartDirection;
    }

    #region  == PROPERTIES ==
    public Rectangle BoundingBox => Bounds;

    /// <summary>
    /// The smallest rectangle holding both endpoints. For a horizontal line from (0, 5) to (100, 5)
    /// it has zero height.
    /// </summary>
    public Rectangle Bounds => Rectangle.From([Start, End]);
    public ChartDirection ChartDirection { get; }

    public Point End { get; }

    public Line Line { get; }
    public double LineThickness { get; }
    public ISyntaxNodePath NodePath { get; }

    public Pen Pen { get; }
    /// <summary>
    /// An empty sequence, so gridlines add no rectangles to collision checks.
    /// </summary>
    public IEnumerable<Rectangle> Primitives
    {
        get
        {
            return [];
        }
    }
    public Point Start { get; }
    public int ZOrder { get; }

    #endregion
    #region  == PUBLIC METHODS ==

    public bool IsSame(ICollidablePlotElement other)
    {
        return ReferenceEquals(this, other);
    }

    #endregion
    #region Implementation of IRenderableMapElement

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Flat caps end the stroke exactly at the endpoints without extending past them.
        yield return new LineArtifact(
            Start + offset, 
            End + offset, 
            ZOrder, 
            Line, 
            Pen, 
            LineCap.Flat, 
            LineCap.Flat);
    }
    #endregion
}
