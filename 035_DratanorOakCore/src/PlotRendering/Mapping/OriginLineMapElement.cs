/*
 * Represents a straight line between two points as a map element. It renders itself as one
 * flat-capped line artifact shifted by the render offset, and takes part in collision checks
 * through the axis-aligned rectangle spanning its endpoints.
 */
using System.Collections.Generic;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Mapping
{

public sealed class OriginLineMapElement : IRenderableMapElement, ICollidablePlotElement
{
   public OriginLineMapElement(Point start, Point end, Pen pen, Line line = null)
   {
      Start = start;
      End = end;
      Pen = pen;
      // A null line style falls back to Line.Solid, so Line is never null after construction.
      Line = line ?? Line.Solid;
   }

   public Rectangle BoundingBox => Rectangle.From(Start, End);

   public Rectangle Bounds => BoundingBox;

   public Point End { get; }

   public Line Line { get; }

   public Pen Pen { get; }

   public IEnumerable<Rectangle> Primitives
   {
      get
      {
         yield return BoundingBox;
      }
   }

   public Point Start { get; }

   public bool IsSame(ICollidablePlotElement other)
   {
      return ReferenceEquals(other, this);
   }

   public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
   {
      yield return new LineArtifact(Start + offset, End + offset, 0, Line, Pen, LineCap.Flat, LineCap.Flat, null);
   }
}

}
