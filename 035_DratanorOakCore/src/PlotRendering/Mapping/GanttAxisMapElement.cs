/*
 * Records the area a Gantt date axis occupies so that it can take part in collision checks.
 */
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Axes;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public class GanttAxisMapElement : ICollidablePlotElement
{
   public GanttAxisMapElement(Rectangle bounds, IDateAxis axis)
   {
      Bounds = bounds.ValidateArgument();
      Axis = axis;
   }

   public IDateAxis Axis { get; }
   public Rectangle BoundingBox => Bounds;
   public Rectangle Bounds { get; }
   public IEnumerable<Rectangle> Primitives
   {
      get { yield return BoundingBox; }
   }

   #region methods
   /// <summary>
   /// Unlike the other map elements, which compare references, two instances with equal bounds and
   /// an equal axis count as the same.
   /// </summary>
   public bool IsSame(ICollidablePlotElement other) => other is GanttAxisMapElement map && Bounds.Equals(map.Bounds) && Axis.Equals(map.Axis);
   #endregion
}
