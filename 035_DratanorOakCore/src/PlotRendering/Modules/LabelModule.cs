/*
 * Computes where labels attach. Global anchor points lie on the border of a circle or rectangle in
 * a given direction, and local anchor points lie on a label's own border facing a global anchor or
 * direction, in coordinates running from 0 to the label's width and height. Border distances come
 * from CalculateDirectionFactor, the smaller per-axis ratio of half size to direction component.
 * ChamferEdgePoint then pulls local results onto a small diagonal cut at each corner.
 */
using System;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Modules
{

public static class LabelModule
{
   public const double CornerChamfer = 3;

   public static Point CalculateGlobalAnchorPoint(Circle circle, Vector direction)
   {
      if (direction == Vector.Zero)
      {
         return circle.Center;
      }

      direction = direction.Normalized();
      return circle.Center + circle.Radius * direction;
   }

   public static Point CalculateGlobalAnchorPoint(Rectangle globalAnchorBox, Vector direction)
   {
      if (direction == Vector.Zero)
      {
         return globalAnchorBox.Center;
      }

      direction = direction.Normalized();
      // Example: a 10×4 box with direction (1,1) normalizes to about (0.707,0.707); the factors
      // are about 7.07 and 2.83, so the smaller places the anchor at center+(2,2), on a horizontal
      // edge.
      double directionFactor = CalculateDirectionFactor(new Vector(globalAnchorBox.Width, globalAnchorBox.Height) / 2, direction);
      return globalAnchorBox.Center + directionFactor * direction;
   }

   public static Vector CalculateLocalAnchorFromVirtualGlobalAnchor(Mapping.LabelMapElement element)
   {
      if (element.LabelAnchoring == null)
      {
         throw new NullReferenceException();
      }

      // Keeps the distance from the label center to the real global anchor but turns it toward the
      // nudge point, taken relative to Bounds.Point, then finds the border point facing that
      // virtual anchor.
      var fromPlotCenterToGlobalAnchor = element.LabelAnchoring.GlobalAnchorPoint - element.Bounds.Center;
      var toElementBounds = (element.Bounds.Point + element.LabelAnchoring.NudgeAnchorVector - element.Bounds.Center).Normalized();
      return CalculateLocalAnchor(element.Bounds.Center + toElementBounds * fromPlotCenterToGlobalAnchor.Length(), element.Bounds);
   }

   public static Vector CalculateLocalAnchor(Point globalAnchor, Rectangle labelBounds)
   {
      Vector fromGlobalAnchorToLabelCenter = Vector.Between(globalAnchor, labelBounds.Center);

      var labelSize = labelBounds.Size;
      Size desiredSize = labelSize;

      if (fromGlobalAnchorToLabelCenter == Vector.Zero)
      {
         return Vector.Zero;
      }

      var halfSizeVec = new Vector(desiredSize.Width, desiredSize.Height) / 2;

      var normalizedDir = fromGlobalAnchorToLabelCenter.Normalized();
      var withSizeDir = (fromGlobalAnchorToLabelCenter * halfSizeVec).Normalized();

      // The blend weight is the border distance along the raw direction, capped at the anchor
      // distance, divided by that distance. It is 1 when the anchor lies within that border
      // distance and shrinks as the anchor moves away, mixing the raw and size-scaled directions.
      var interpretedDir = Vector.Lerp(
          Math.Min(
             Math.Min(CalculateFactor(halfSizeVec.X, normalizedDir.X), CalculateFactor(halfSizeVec.Y, normalizedDir.Y)),
             fromGlobalAnchorToLabelCenter.Length())
             / fromGlobalAnchorToLabelCenter.Length(),
          withSizeDir,
          normalizedDir);

      var directionFactor = Math.Min(CalculateDirectionFactor(halfSizeVec, interpretedDir), fromGlobalAnchorToLabelCenter.Length());
      // Steps from the center against the direction and adds the half size to reach the border.
      // Example: a 20×10 label with the anchor far to its left gives direction (1,0), factor 10,
      // and (-10,0)+(10,5)=(0,5), the middle of the x=0 edge.
      Vector virtualEdgeAnchor = -interpretedDir * directionFactor + halfSizeVec;
      var chamferedPoint = ChamferEdgePoint(desiredSize, virtualEdgeAnchor, CornerChamfer);
      return chamferedPoint;
   }

   public static Vector CalculateLocalEdgeAnchor(Size labelSize, Vector direction)
   {
      if (direction == Vector.Zero)
      {
         return Vector.Zero;
      }

      var halfSize = new Vector(labelSize.Width, labelSize.Height) / 2;
      // Unlike CalculateLocalAnchor, the direction is always size-scaled and the distance is not
      // capped; e.g. size 20×10 and direction (0,1) give factor 5 and (10,0).
      Vector normalizedDir = (direction * halfSize).Normalized();

      var directionFactor = CalculateDirectionFactor(halfSize, normalizedDir);
      var virtualEdgeAnchor = -normalizedDir * directionFactor + halfSize;

      var chamferedPoint = ChamferEdgePoint(labelSize, virtualEdgeAnchor, CornerChamfer);
      return chamferedPoint;
   }

   public static Vector CalculateNudgeAnchorVector(Point globalAnchor, Point labelCenter, Size labelSize)
   {
      // The offset is measured in label sizes; a mostly vertical offset picks the midpoint of the
      // y=0 or y=height edge, otherwise of the x=0 or x=width edge, with ties taking the second
      // branch. Example: offset (0,-30) on a 20×10 label is (0,-3), giving (10,10).
      Vector toLabelCenter = (labelCenter - globalAnchor) / (Vector)labelSize;
      Vector toVirtualEdgeAnchor;
      if (Math.Abs(toLabelCenter.X) < Math.Abs(toLabelCenter.Y))
      {
         toVirtualEdgeAnchor = GlobalVectorToHorizontalAnchorPoint(toLabelCenter, labelSize);
      }
      else
      {
         toVirtualEdgeAnchor = GlobalVectorToVerticalAnchorPoint(toLabelCenter, labelSize);
      }

      return toVirtualEdgeAnchor;
   }

   private static double CalculateDirectionFactor(Vector labelSizeVector, Vector direction)
   {
      double factorH = CalculateFactor(labelSizeVector.X, direction.X);
      double factorV = CalculateFactor(labelSizeVector.Y, direction.Y);
      return Math.Min(factorH, factorV);
   }

   private static double CalculateFactor(double length, double part)
   {
      if (part.IsCloseTo(0.0))
      {
         return double.PositiveInfinity;
      }

      return Math.Abs(length / part);
   }

   private static Vector ChamferEdgePoint(Size labelDesiredSize, Vector localAnchor, double chamferSize)
   {
      var c = Math.Min(chamferSize, Math.Min(labelDesiredSize.Width / 2, labelDesiredSize.Height / 2));
      // In each corner square of side c the point is mapped onto the diagonal between the two
      // points c from the corner; e.g. corner (0,0) with c=3 becomes (1.5,1.5). Points outside
      // every corner square pass through unchanged.
      if (localAnchor.X < c && localAnchor.Y < c)
      {
         return Vector.Lerp(0.5 + 0.5 * (localAnchor.X - localAnchor.Y) / c, new Vector(0, c), new Vector(c, 0));
      }

      if (localAnchor.X > labelDesiredSize.Width - c && localAnchor.Y < c)
      {
         return Vector.Lerp(0.5 + 0.5 * (localAnchor.X - labelDesiredSize.Width + localAnchor.Y) / c, new Vector(labelDesiredSize.Width - c, 0), new Vector(labelDesiredSize.Width, c));
      }

      if (localAnchor.X > labelDesiredSize.Width - c && localAnchor.Y > labelDesiredSize.Height - c)
      {
         return Vector.Lerp(0.5 + 0.5 * (labelDesiredSize.Width - localAnchor.X + localAnchor.Y - labelDesiredSize.Height) / c, new Vector(labelDesiredSize.Width, labelDesiredSize.Height - c), new Vector(labelDesiredSize.Width - c, labelDesiredSize.Height));
      }

      if (localAnchor.X < c && localAnchor.Y > labelDesiredSize.Height - c)
      {
         return Vector.Lerp(0.5 + 0.5 * (-localAnchor.X + labelDesiredSize.Height - localAnchor.Y) / c, new Vector(c, labelDesiredSize.Height), new Vector(0, labelDesiredSize.Height - c));
      }

      return localAnchor;
   }

   private static Vector GlobalVectorToHorizontalAnchorPoint(Vector toGlobal, Size labelSize)
   {
      var anchorHeight = Math.Sign(toGlobal.Y) == -1 ? labelSize.Height : 0;
      return new Vector(labelSize.Width / 2, anchorHeight);
   }

   private static Vector GlobalVectorToVerticalAnchorPoint(Vector toGlobal, Size labelSize)
   {
      var anchorWidth = Math.Sign(toGlobal.X) == -1 ? labelSize.Width : 0;
      return new Vector(anchorWidth, labelSize.Height / 2);
   }
}

}
