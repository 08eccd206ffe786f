/*
 * A plain straight line between two validated points, drawn with a pen, a line style (solid when
 * none is given) and the same cap at both ends. Its bounds, bounding box and single primitive are
 * all the rectangle spanned by the two points.
 */
using System;
using System.Collections.Generic;

using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class LineMapElement : IRenderableMapElement
{
  public LineMapElement(
    Point start,
    Point end,
    Pen pen,
    Line? line = null,
    LineCap lineCap = default)
  {
    Start = start.ValidateArgument(nameof(start));
    End = end.ValidateArgument(nameof(end));
    Pen = pen;
    Line = line ?? Line.Solid;
    LineCap = lineCap;
  }
  public Rectangle BoundingBox => Bounds;

  public Rectangle Bounds
  {
    get
    {
      ReadOnlySpan<Point> ps = [Start, End];
      return Rectangle.From(ps);
    }
  }

  public Point End { get; }

  public LineCap LineCap { get; }
  public Line Line { get; }
  public Pen Pen { get; }

  public IEnumerable<Rectangle> Primitives
  {
    get
    {
      yield return Bounds;
    }
  }

  public Point Start { get; }

  public bool IsSame(ICollidablePlotElement other) => other == this;

  public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
  {
    // Draws at a fixed z-order of 9, with LineCap used for both the start and the end.
    yield return new LineArtifact(
      Start + offset,
      End + offset,
      9,
      Line,
      Pen,
      LineCap,
      LineCap,
      null);
  }
}
