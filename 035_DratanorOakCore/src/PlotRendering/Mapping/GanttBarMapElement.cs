/*
 * Represents a Gantt bar as a plotted map element that can be collision-tested and rendered. Its
 * bounds, grown by half the stroke thickness, are its single collision rectangle. Render turns the
 * bounds into one rectangle artifact, moved by the offset, cut to the clip area when one is given,
 * and styled from the process style.
 */
using System.Collections;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

#region ==================== Namespaces ====================
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
#endregion

public record GanttBarMapElement(Rectangle Bounds, GanttPlotProcessStyle Style, GanttVectorBar Bar) :
    ICollidablePlotElement, IRenderableMapElement
{
    #region  == PROPERTIES ==

    /// <summary>
    /// Grows each side by half the stroke thickness, so a thickness of 2 adds 1 on every side.
    /// </summary>
    public Rectangle BoundingBox => Bounds.Inflate(Style.Stroke.Thickness / 2d);

    public IEnumerable<Rectangle> Primitives
    {
        get
        {
            yield return ((ICollidablePlotElement)this).BoundingBox;
        }
    }

    #endregion

    #region  == PUBLIC METHODS ==
    /// <summary>
    /// Compares by reference, so two bars with equal values still count as different elements.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);
    #endregion

    #region  == PRIVATE METHODS ==
    /// <summary>
    /// Takes the smaller of 20% of the height and half the width. For a 40 wide, 10 tall size this
    /// is min(2, 20) = 2.
    /// </summary>
    public static double ChevronSkew(Size size)
    {
       return Math.Min(size.Height * 0.2, size.Width/2d);
    }

    private RectangleArtifact CreateArtifact(Vector offset, Rectangle clipBounds)
    {
        Rectangle bounds = Bounds.Offset(offset);

        // An empty clip rectangle means no clipping is applied.
        if (!clipBounds.IsEmpty)
        {
            bounds = bounds.Intersect(clipBounds);
        }

        IBrush fill = Style.Fill;
        Pen stroke = Style.Stroke;
        int zOrder = Style.ZOrder;
        return new RectangleArtifact(
            bounds,
            zOrder,
            fill,
            stroke,
            Style.BorderDashStyle);
    }

    #endregion

    #region Implementation of IRenderableMapElement

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        yield return CreateArtifact(offset, clipBounds);
    }

    #endregion
}
