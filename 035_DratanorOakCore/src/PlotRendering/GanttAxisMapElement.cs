/*
 * Wraps one rectangle as a collidable plot element whose only collision primitive is its own
 * bounds, and which matches only itself by reference.
 */
using System.Collections.Generic;
using Dratanor.Library;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public class GanttAxisMapElement : ICollidablePlotElement
{
   /// <summary>
   /// Convenience factory that builds the rectangle from coordinates and size, then passes it to
   /// the constructor.
   /// </summary>
   public static GanttAxisMapElement Create(double x, double y, double width, double height) =>
      new(new Rectangle(x, y, width, height));

   /// <summary>
   /// Initializes a new instance of a <see cref="GanttAxisMapElement"/>.
   /// </summary>
   public GanttAxisMapElement(Rectangle bounds) => BoundingBox = Validation.ValidateArgument(bounds);

   /// <inheritdoc />
   public Rectangle BoundingBox { get; }

   /// <inheritdoc />
   public IEnumerable<Rectangle> Primitives
   {
      // Yields a single primitive, so collision tests treat the whole bounding box as solid.
      get { yield return BoundingBox; }
   }

   /// <inheritdoc />
   public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);
}
