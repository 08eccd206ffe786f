/*
 * Represents a Gantt process step as a map element drawn as a chevron. Collision uses the bounds
 * grown by half the stroke thickness. Rendering moves the bounds by the offset and cuts them to
 * the clip area if one is given. It then works out the chevron skew from the clipped size, narrows
 * the rectangle by that skew, and builds the chevron artifact from the style.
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

public record GanttProcessMapElement(Rectangle Bounds, GanttPlotProcessStyle Style, GanttVectorPoint Process) :
    ICollidablePlotElement, IRenderableMapElement
{
    #region  == PROPERTIES ==

    /// <summary>
    /// Each side grows by half the stroke thickness, for example 1 for a thickness of 2.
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
    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);
    #endregion

    #region  == PRIVATE METHODS ==
    /// <summary>
    /// The skew is at most half the width, so a narrow rectangle never gets a point deeper than its
    /// half-width.
    /// </summary>
    public static double ChevronSkew(Size size)
    {
       return Math.Min(size.Height * 0.2, size.Width/2d);
    }

    private ChevronArtifact CreateChevronArtifact(Vector offset, Rectangle clipBounds)
    {
        Rectangle bounds = Bounds.Offset(offset);

        if (!clipBounds.IsEmpty)
        {
            bounds = bounds.Intersect(clipBounds);
        }

        IBrush fill = Style.Fill;
        Pen stroke = Style.Stroke;
        int zOrder = Style.ZOrder;
        // The skew is taken after clipping, so it follows the visible size. For clipped bounds 100
        // wide and 20 tall, skew = min(4, 50) = 4 and the width passed on becomes 96.
        double skew = ChevronSkew(bounds.Size);
        bounds = bounds.WithWidth(bounds.Width - skew);
        return ChevronArtifact.Create(
            bounds,
            zOrder,
            fill,
            stroke,
            Style.BorderDashStyle, skew, true);
    }

    #endregion

    #region Implementation of IRenderableMapElement

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        yield return CreateChevronArtifact(offset, clipBounds);
    }

    #endregion
}
