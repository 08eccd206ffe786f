/*
 * A marker centred on a point, sized and styled by a line plot style. The bounds are a MarkerWidth
 * by MarkerHeight rectangle centred on Position. For example, position (50, 30) with a 10 by 6
 * marker spans (45, 27) to (55, 33). That one rectangle is both its bounding box and its only
 * primitive.
 */
using System.Collections.Generic;

using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public record LineMarkerMapElement(
  Point Position,
  LinePlotElementStyle Style,
  ISyntaxNodePath NodePath) :
  IMarkerMapElement
{
  public Rectangle Bounds
  {
    get =>
      new(
        Position.X - Style.MarkerWidth / 2d,
        Position.Y - Style.MarkerHeight / 2d,
        Style.MarkerWidth,
        Style.MarkerHeight);
  }

  public Rectangle BoundingBox => Bounds;

  public int ZOrder => Style.ZOrder;

  public IEnumerable<Rectangle> Primitives
  {
    get
    {
      yield return BoundingBox;
    }
  }

  public bool IsSame(ICollidablePlotElement other) => other == this;

  /// <summary>
  /// Markers render at the style's ZOrder plus 3, the net of subtracting 2007 and adding 2010.
  /// </summary>
  public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
  {

    // None gives an empty artifact list, though the bounds still reserve the marker's size.
    var artifacts =
      Style.MarkerKind == MarkerKind.None ?
      Enumerable.Empty<IRenderArtifact>() :
      MarkerRenderingResource.RenderMarker(
        Style.MarkerKind,
        Style.ZOrder - 2007 + 2010,
        Style.MarkerFill,
        Style.MarkerWidth,
        Style.MarkerHeight,
        Position + offset);
    return artifacts;
  }
}
