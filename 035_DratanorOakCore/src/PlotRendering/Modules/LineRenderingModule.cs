using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Elements.VectorPath;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Generates polyline or smoothing curve with support for linear clipping to axes using information bounds of axes.<br/>
/// Cases and Line Behaviours:<br/>
/// Case 0: No clipping to axes<br/>
/// Case 1: Clipped to value axis<br/>
/// Case 2: Clipped to position axis<br/>
/// Case 3: Simultaneous clipping to value and position axes as there is only two endings of lines.<br/>
/// Alternating between Maximum and Minimum clipping
/// </summary>
public static class LineRenderingModule
{
   
      /// <summary>
      /// Calculates the direction vector from the nearest endpoint to an interpolated position along the segment
      /// when clipping has occurred on value and/or position axes
      /// </summary>
      /// <param name="valuePoint">Original value point before clipping</param>
      /// <param name="valueClipping">Clipping location for value axis</param>
      /// <param name="positionClipping">Clipping location for position axis</param>
      /// <param name="closest">The non-clipped endpoint of the segment</param>
      /// <param name="space">Categorical plot space for bounds calculations</param>
      /// <returns>Vector from closest to the interpolated clipped position</returns>
   public static Vector CalculateVectorFromNearestPointToInterpolatedClippedPoint(Point valuePoint, ClippingLocation valueClipping, ClippingLocation positionClipping, Point closest, ICategoricalPlotSpace space)
   {
      // This points from the kept endpoint to the original point. Every result below is expressed
      // relative to closest, so the caller adds it to closest.
      Vector unclippedVector = valuePoint - closest;

      if ((valueClipping | positionClipping) == ClippingLocation.None)
      {
         return unclippedVector;
      }

      // Only the horizontal space swaps axes. In that case the value runs along Y and the category
      // along X, and every other space is treated as vertical.
      ChartDirection chartDirection = space is HorizontalCategoricalPlotSpace ? ChartDirection.Horizontal : ChartDirection.Vertical;

      Vector? valueVector = null;

      if (valueClipping != ClippingLocation.None)
      {
         double unclippedValueEdge = valueClipping switch
         {
            ClippingLocation.Minimum => space.ValueUnclippedPosition(space.ValueAxis.MinValue),
            _ => space.ValueUnclippedPosition(space.ValueAxis.MaxValue)
         };
         // t is the signed fraction of unclippedVector that moves valuePoint onto the value edge.
         // For example, with closest.Y = 0, valuePoint.Y = 100 and the edge at 80,
         // unclippedVector.Y = 100 and t = (80 − 100) / 100 = −0.2. The caller then gets 0.8 ×
         // unclippedVector, which lands exactly on the edge.
         double tUnclipped = chartDirection == ChartDirection.Horizontal
            ? (unclippedValueEdge - valuePoint.Y) / unclippedVector.Y
            : (unclippedValueEdge - valuePoint.X) / unclippedVector.X;
         // A segment parallel to the edge divides by zero and gives an infinite or NaN t.
         // Resetting t to 0 leaves that end unmoved instead of producing a non-finite point.
         if (double.IsFinite(tUnclipped) == false) tUnclipped = 0;
         valueVector = tUnclipped * unclippedVector;
      }

      Vector? positionVector = null;

      // Position clipping is only applied when the category axis is continuous, because only then
      // are there numeric min and max positions to cut at.
      if (positionClipping != ClippingLocation.None && space.CategoryAxis is IContinuousCategoryAxis continuousAxis)
      {
         double unclippedPositionEdge = positionClipping == ClippingLocation.Minimum
            ? continuousAxis.GetMinPosition()
            : continuousAxis.GetMaxPosition();
         double tUnclipped = chartDirection == ChartDirection.Horizontal
            ? (unclippedPositionEdge - valuePoint.X) / unclippedVector.X
            : (unclippedPositionEdge - valuePoint.Y) / unclippedVector.Y;
         if (double.IsFinite(tUnclipped) == false) tUnclipped = 0;
         positionVector = tUnclipped * unclippedVector;
      }

      switch (valueVector, positionVector)
      {
         // When both edges are crossed, the intersection nearer the kept endpoint is the first
         // edge the segment leaves through, so the shorter of the two clipped lines is used.
         case (Vector valueVec, Vector posVec):
            Point valueIntersection = valuePoint + valueVec;
            Point positionIntersection = valuePoint + posVec;
            // Pick the computed unclipped intersection that is nearest the non-clipped endpoint.
            Vector chosenVec = (closest - valueIntersection).LengthSquared() < (closest - positionIntersection).LengthSquared()
               ? valueVec
               : posVec;
            // Adding the negative pull-back to unclippedVector gives a vector measured from
            // closest, not from valuePoint.
            return unclippedVector + chosenVec;
         case (Vector valueVec, null):
            return unclippedVector + valueVec;
         case (null, Vector posVec):
            return unclippedVector + posVec;
         default:
            return unclippedVector;
      }
   }

   public static IEnumerable<LineSeriesSegmentData> RenderHardLine(SeriesData<LinePoint> series, ICategoricalPlotSpace space)
   {
      var segments = ImmutableArray.CreateBuilder<ISegment>();
      var nodeKeys = ImmutableArray.CreateBuilder<ISyntaxNodePath>();

      bool containsValueClipping = false;
      bool containsPositionClipping = false;

      using var lineEnumerator = series.Values.GetEnumerator();

      if (lineEnumerator.MoveNext() == false)
      {
         yield break;
      }

      LinePoint? previous = null;
      LinePoint current = lineEnumerator.Current;
      bool previousIsConsecutive = false;

      while (lineEnumerator.MoveNext())
      {
         previous = current;
         current = lineEnumerator.Current;

         // Geometry is built relative to the plot bounds' top-left corner, so all locations are
         // shifted by minus that corner.
         Vector moveToZeroBasedVectorSpace = -(Vector)space.Bounds.Point;
         bool shouldStartNewFigure;
         LineSegment? connectorSegment;

         // When indices are not consecutive, no connector is drawn across the gap and the current
         // figure is closed.
         if (previous.InternalIndex != current.InternalIndex - 1)
         {
            // Categorical gap — break figure
            shouldStartNewFigure = true;
            previousIsConsecutive = false;
         }
         else
         {
            if (previous.AnyClipping == ClippingLocation.None && current.AnyClipping == ClippingLocation.None)
            {
               connectorSegment = RenderConnectorSimple(previous, current, moveToZeroBasedVectorSpace);
            }
            else
            {
               (connectorSegment, bool anyClipping, bool positionClipping) = RenderConnectorAdvanced(previous, current, space, moveToZeroBasedVectorSpace);
               if (anyClipping)
               {
                  containsValueClipping = true;
               }

               if (positionClipping)
               {
                  containsPositionClipping = true;
               }
            }

            if (connectorSegment is not null)
            {
               segments.Add(connectorSegment);
            }

            // A figure also ends after any position clipping, so the part of the line at the axis
            // edge becomes its own shape.
            shouldStartNewFigure = previous.Style.Equals(current.Style) == false || containsPositionClipping;
            previousIsConsecutive = true;

         }
         // Each point is recorded as the start of its segment. The end point is only added when
         // the figure closes, which avoids duplicates between consecutive segments.
         nodeKeys.Add(previous.NodeKey);

         if (shouldStartNewFigure)
         {
            // After a gap, the current point belongs to the next figure, so it is not added here.
            if (previousIsConsecutive)
            {
               nodeKeys.Add(current.NodeKey);
            }
            Figure figure = new Figure(false, false, segments.ToImmutable());
            PathGeometry geometry = new PathGeometry(FillRule.EvenOdd, [figure], space.Bounds.Width, space.Bounds.Height);
            yield return new LineSeriesSegmentData(geometry, previous.Style, nodeKeys.ToImmutable(), containsValueClipping, containsPositionClipping);

            segments.Clear();
            nodeKeys.Clear();
            containsValueClipping = false;
            containsPositionClipping = false;
         }
      }

      // If previous is still null the series had one point and produces no shape.
      if (previous is not null)
      {
         if (previousIsConsecutive)
         {
            nodeKeys.Add(current.NodeKey);
         }

         // The trailing figure is emitted only if it covers at least one point. It may hold no
         // segments when the last connector was fully clipped away.
         if (nodeKeys.Count > 0)
         {
            Figure figure = new Figure(false, false, segments.ToImmutable());
            PathGeometry geometry = new PathGeometry(FillRule.EvenOdd, [figure], space.Bounds.Width, space.Bounds.Height);
            yield return new LineSeriesSegmentData(geometry, previous.Style, nodeKeys.ToImmutable(), containsValueClipping, containsPositionClipping);
         }
      }
   }

   /// <summary>
   /// Renders a smooth line using cubic Bezier segments built from point tangents.
   /// This method abstracts the line rendering logic and uses function delegates to handle
   /// axis-specific calculations, making it usable for both horizontal and vertical line charts.
   /// </summary>
   /// <param name="points">The line points to render</param>
   /// <param name="calculateDistance">Function to calculate the distance between two points in the category direction</param>
   /// <param name="calculateValueClipping">Function to calculate the value clipping position</param>
   /// <param name="vectorSpace">Bounds of the plot space used to translate and size the geometry</param>
   /// <param name="categoryAxis">Category axis for position clipping</param>
   /// <param name="chartDirection">The chart direction (horizontal or vertical)</param>
   /// <returns>Enumerable of line segment data</returns>
   public static IEnumerable<LineSeriesSegmentData> RenderSmoothLine(
      IEnumerable<LinePoint> points,
      Func<Point, Point, double> calculateDistance,
      Func<ClippingLocation, Point, Point, double> calculateValueClipping,
      Rectangle vectorSpace,
      ICategoryAxis categoryAxis,
      ChartDirection chartDirection)
   {
      var builder = ImmutableArray.CreateBuilder<ISegment>();
      var nodeKeys = ImmutableArray.CreateBuilder<ISyntaxNodePath>();
      IContinuousCategoryAxis? continuousCategoryAxis = categoryAxis as IContinuousCategoryAxis;

      bool containsPositionClipping = false;
      using var lineEnumerator = points.GetEnumerator();

      if (!lineEnumerator.MoveNext())
      {
         yield break;
      }

      // This is a four-point sliding window. afterNext is preloaded, so the first two passes only
      // fill the window and are skipped below.
      LinePoint? previous = null;
      LinePoint? current = null;
      LinePoint? next = null;
      LinePoint? afterNext = lineEnumerator.Current;
      bool hasMore = true;

      // After the enumerator ends, one more pass runs with afterNext null, so the last pair is
      // still drawn with a backward-difference tangent. The second failed move ends the loop.
      while (true)
      {
         bool moved = lineEnumerator.MoveNext();
         if (moved == false && hasMore == false)
         {
            break;
         }

         previous = current;
         current = next;
         next = afterNext;
         afterNext = moved ? lineEnumerator.Current : null;
         hasMore = moved;

         if (current is null || next is null)
         {
            continue;
         }

         // Tangents come from the unclipped neighbours. They are replaced below only for ends that
         // get clipped.
         Vector? tangent0 = CalculateWithTangent(previous, current, next, false);
         Vector? tangent1 = CalculateWithTangent(current, next, afterNext, false);

         // Both ends lie outside the value range, so the segment is not drawn.
         if ((current.ValueClipping != ClippingLocation.None)
            && (next.ValueClipping != ClippingLocation.None))
         {
            continue;
         }

         Point point0 = current.Location;
         Point point1 = next.Location;
         // Coincident points give no direction and would produce a zero-length curve.
         if (point0.IsCloseTo(point1))
         {
            // On the final pass the figure accumulated so far must still be emitted.
            if (hasMore == false && builder.Count > 0)
            {
               nodeKeys.Add(current.NodeKey);
               nodeKeys.Add(next.NodeKey);
               var lastFigure = new Figure(false, false, builder.ToImmutable());
               var lastGeometry = new PathGeometry(FillRule.EvenOdd, [lastFigure], vectorSpace.Width, vectorSpace.Height);
               yield return new LineSeriesSegmentData(lastGeometry, current.Style, nodeKeys.ToImmutable(), false, false);
               builder.Clear();
               nodeKeys.Clear();
            }
            continue;
         }

         bool containsClippingLocation = false;
         bool nextIndicatesSegmentEnd = false;
         if (current.ValueClipping != ClippingLocation.None)
         {
            // The delegate returns the fraction of point0→point1 at which the value edge is
            // reached.
            double valueDelta = calculateValueClipping(current.ValueClipping, point0, point1);
            Vector unclippedVector = point1 - point0;
            var valueVector = unclippedVector * valueDelta;
            point0 = point0 + valueVector;
            // At a clipped end, the tangent follows the straight chord so the curve meets the edge
            // without overshooting.
            tangent0 = unclippedVector.Normalized();
            containsClippingLocation = true;
         }
         if (current.PositionClipping != ClippingLocation.None && continuousCategoryAxis is not null)
         {
            // We want the spline curve to close exactly on the clipping line.
            // We test the minimum clipping line without taking into account the amount of categories to bypass unnecessary calculations.
            double clippingLocation = continuousCategoryAxis.GetMinPosition();
            Vector categoryUnclippedVector = point1 - point0;
            double positionDeltaFactor = chartDirection switch
            {
               ChartDirection.Horizontal => (clippingLocation - point0.X) / (point1.X - point0.X),
               _ => (clippingLocation - point0.Y) / (point1.Y - point0.Y),
            };
            // A segment with no extent along the category direction would divide by zero, so the
            // start is left unmoved.
            if (double.IsFinite(positionDeltaFactor) == false) positionDeltaFactor = 0d;
            Vector positionClippedVector = categoryUnclippedVector * positionDeltaFactor;
            point0 = point0 + positionClippedVector;
            tangent0 = categoryUnclippedVector.Normalized();
         }

         // The fraction is measured from point1 toward point0, so the tangent is negated to keep
         // the curve's forward direction.
         if ((next.ValueClipping != ClippingLocation.None))
         {
            // Same pattern as above, but the direction vector of the tangent is inversed.
            double valueDelta = calculateValueClipping(next.ValueClipping, point1, point0);
            Vector unclippedVector = point0 - point1;
            var valueVector = unclippedVector * valueDelta;
            point1 = point1 + valueVector;
            tangent1 = unclippedVector.Normalized() * -1;
            nextIndicatesSegmentEnd = true;
            containsClippingLocation = true;
         }
         if (next.PositionClipping == ClippingLocation.Maximum && continuousCategoryAxis is not null)
         {
            // We want the spline curve to close exactly on the clipping line.
            // We test the maximum clipping line without taking into account the amount of categories to bypass unnecessary calculations.
            double clippingLocation = continuousCategoryAxis.GetMaxPosition();
            Vector categoryUnclippedVector = point0 - point1;
            double positionDeltaFactor = chartDirection switch
            {
               ChartDirection.Horizontal => (point1.X - clippingLocation) / (point1.X - point0.X),
               _ => (point1.Y - clippingLocation) / (point1.Y - point0.Y),
            };
            if (double.IsFinite(positionDeltaFactor) == false) positionDeltaFactor = 0d;
            Vector positionClippedVector = categoryUnclippedVector * positionDeltaFactor;
            point1 = point1 + positionClippedVector;
            tangent1 = categoryUnclippedVector.Normalized() * -1;
         }

         double distance = calculateDistance(point0, point1);
         // Control points sit one third of the category distance along each tangent. With ends 90
         // apart, each handle is 30 long, which keeps the curve close to the data spacing.
         var controlPoint0 = point0 + tangent0!.Value * distance / 3;
         var controlPoint1 = point1 - tangent1!.Value * distance / 3;

         // Translate points to the view's vector space.
         var relativeZero = -(Vector)vectorSpace.Point;
         var segment = new BezierSegment(
            point0 + relativeZero,
            controlPoint0 + relativeZero,
            controlPoint1 + relativeZero,
            point1 + relativeZero);
         builder.Add(segment);

         var shouldStartNewFigure = current.Style.Equals(next.Style) == false || nextIndicatesSegmentEnd;
         containsPositionClipping = true;
         nodeKeys.Add(current.NodeKey);

         // Segments keep accumulating into one figure until the style changes, a value-clipped end
         // is reached, or the input runs out.
         if (shouldStartNewFigure == false && hasMore)
         {
            continue;
         }

         if (containsPositionClipping)
         {
            nodeKeys.Add(next.NodeKey);
         }
         // The emitted shape carries the style of the segment that closed it. Its flags only
         // describe that last segment.
         var figure = new Figure(false, false, builder.ToImmutable());
         var geometry = new PathGeometry(FillRule.EvenOdd, [figure], vectorSpace.Width, vectorSpace.Height);
         yield return new LineSeriesSegmentData(geometry, current.Style, nodeKeys.ToImmutable(), containsClippingLocation, nextIndicatesSegmentEnd);

         builder.Clear();
         nodeKeys.Clear();
      }
   }

   /// <summary>
   /// Renders smooth lines with horizontal chart direction (category on X-axis, values vary on Y-axis)
   /// </summary>
   /// <param name="series">The data series to render</param>
   /// <param name="space">The categorical plot space</param>
   /// <returns>The rendered line path segments</returns>
   public static IEnumerable<LineSeriesSegmentData> RenderSmoothLinesHorizontal(
      SeriesData<LinePoint> series,
      ICategoricalPlotSpace space)
   {
      return RenderSmoothLine(
         series.Values,
         calculateDistance: static (p1, p2) => Math.Abs(p1.X - p2.X),
         calculateValueClipping: (clipping, from, to) =>
         {
            if (to.Y.IsCloseTo(from.Y)) return from.Y;
            // This is the fraction from `from` to the value edge. For example, with Bottom = 300,
            // from.Y = 250 and to.Y = 350, the result is (300 − 250) / 100 = 0.5.
            return (((clipping == ClippingLocation.Minimum) ? space.Bounds.Bottom : space.Bounds.Top) - from.Y) / (to.Y - from.Y);
         },
         vectorSpace: space.Bounds,
         categoryAxis: space.CategoryAxis,
         chartDirection: ChartDirection.Horizontal
         );
   }

   public static IEnumerable<LineSeriesSegmentData> RenderSmoothLines(
      SeriesData<LinePoint> series,
      ICategoricalPlotSpace space,
      ChartDirection chartDirection)
   {
      // Any direction other than Horizontal renders as vertical.
      return chartDirection switch
      {
         ChartDirection.Horizontal => RenderSmoothLinesHorizontal(series, space),
         _ => RenderSmoothLinesVertical(series, space)
      };
   }

   /// <summary>
   /// Renders smooth lines with vertical chart direction (category on Y-axis, values vary on X-axis)
   /// </summary>
   /// <param name="series">The data series to render</param>
   /// <param name="space">The categorical plot space</param>
   /// <returns>The rendered line path segments</returns>
   public static IEnumerable<LineSeriesSegmentData> RenderSmoothLinesVertical(
      SeriesData<LinePoint> series,
      ICategoricalPlotSpace space)
   {
      return RenderSmoothLine(
         series.Values,
         calculateDistance: static (p1, p2) => Math.Abs(p1.Y - p2.Y),
         calculateValueClipping: (clipping, from, to) =>
         {
            if (to.X.IsCloseTo(from.X)) return from.X;
            // This is the same fraction as the horizontal case, measured along X against the left
            // and right bounds.
            return (((clipping == ClippingLocation.Minimum) ? space.Bounds.Left : space.Bounds.Right) - from.X) / (to.X - from.X);
         },
         vectorSpace: space.Bounds,
         categoryAxis: space.CategoryAxis,
         chartDirection: ChartDirection.Vertical
         );
   }

   /// <summary>
   /// Calculates a tangent vector for a point based on its neighbors.
   /// Uses finite difference approximation for smooth curves.
   /// </summary>
   private static Vector? CalculateWithTangent(LinePoint? prev, LinePoint current, LinePoint? next, bool breakOnEmptyValues)
   {
      // The first point only has a forward neighbour, so next must be non-null here.
      if (prev is null)
      {
         // First point: use forward difference
         var delta = next!.Location - current.Location;
         return delta.Normalized();
      }

      if (next is null)
      {
         // Last point: use backward difference
         var delta = current.Location - prev.Location;
         return delta.Normalized();
      }

      // Regular point: use central difference (average of forward and backward)
      bool previousIsEmpty = breakOnEmptyValues && current.CategoryIndex != prev.CategoryIndex + 1;
      bool nextIsEmpty = breakOnEmptyValues && current.CategoryIndex != next.CategoryIndex - 1;
      if (previousIsEmpty && nextIsEmpty) return null;

      if (previousIsEmpty)
      {
         // Forward difference
         var deltaNext = next.Location - current.Location;
         return deltaNext.Normalized();
      }
      if (nextIsEmpty)
      {
         // Backward difference
         var deltaPrev = current.Location - prev.Location;
         return deltaPrev.Normalized();
      }

      var delta1 = current.Location - prev.Location;
      var tangentFrom = delta1.Normalized();

      var delta2 = next.Location - current.Location;
      var tangentTo = delta2.Normalized();

      // Adding two unit vectors gives the bisector of the incoming and outgoing directions.
      // Normalizing the sum keeps it a pure direction.
      var tangent = tangentFrom + tangentTo;
      return tangent.Normalized();
   }

   private static (LineSegment? Segment, bool AnyClipping, bool PositionClipping) RenderConnectorAdvanced(
      LinePoint current,
      LinePoint next,
      ICategoricalPlotSpace space,
      Vector offset)
   {
      var currentLocation = current.Location;
      var nextLocation = next.Location;

      // Both ends are beyond the same value edge, so no part of the segment can be visible.
      if (current.ValueClipping != ClippingLocation.None && current.ValueClipping == next.ValueClipping)
      {
         return (null, false, false);
      }

      // Check if the line would be entirely outside the plotting space
      var clippedVector1 = LineRenderingModule.CalculateVectorFromNearestPointToInterpolatedClippedPoint(currentLocation, current.ValueClipping, current.PositionClipping, nextLocation, space);
      // Current is clipped against next first. Next is then clipped against the already clipped
      // current, so both ends are pulled in along the same line.
      currentLocation = nextLocation + clippedVector1;

      var clippedVector2 = LineRenderingModule.CalculateVectorFromNearestPointToInterpolatedClippedPoint(nextLocation, next.ValueClipping, next.PositionClipping, currentLocation, space);
      nextLocation = currentLocation + clippedVector2;

      // After clipping, both ends must lie inside the bounds within a 0.1 tolerance, which absorbs
      // rounding at the edge. Otherwise the segment misses the visible area and is dropped.
      if (space.Bounds.Contains(currentLocation, 0.1) == false
         || space.Bounds.Contains(nextLocation, 0.1) == false)
      {
         return (null, false, false);
      }

      if (currentLocation != current.Location)
      {
         current = current.WithLocation(currentLocation);
      }

      // Clipped points carry no label, so nothing is drawn at a location that was moved onto an
      // edge.
      if (current.AnyClipping != ClippingLocation.None)
      {
         current = current.WithLabel(null);
      }

      if (nextLocation != next.Location)
      {
         next = next.WithLocation(nextLocation);
      }

      if (next.AnyClipping != ClippingLocation.None)
      {
         next = next.WithLabel(null);
      }

      // The first flag reflects clipping at the start point and the second at the end point. The
      // caller treats the second as position clipping.
      return (new LineSegment(current.Location + offset, next.Location + offset), current.AnyClipping != ClippingLocation.None, next.AnyClipping != ClippingLocation.None);
   }

   private static LineSegment RenderConnectorSimple(LinePoint current, LinePoint next, Vector offset) =>
      new LineSegment(current.Location + offset, next.Location + offset);
}
