/*
 * Converts between manual label placements and the page rectangles labels occupy, in both
 * directions. The bounds methods turn a stored placement into a center point and, except for the
 * empty fallback for unknown series elements, center the label size on it with
 * Rectangle.CenteredOn. The placement methods work the other way: they read a label's current
 * bounds and build the placement that the matching bounds method reads back. Placements can be a
 * virtual plot position, fractions across a parent or plot area, pie angles and radius fractions,
 * or offsets from a series element. The class holds no state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering.Modules
{
    public static class ManualPlacementModule
    {
        public static Rectangle GetLabelBounds(ICategoricalPlotSpace plotSpace, Size labelSize, LabelPlacementManualPlotPosition placement)
        {
            // GetManualPlotPlacement computes the offset so that this sum lands exactly on the
            // label center it measured.
            return Rectangle.CenteredOn(plotSpace.GetPageRelativePositionFromVirtualPosition(placement.VirtualPosition) + placement.Offset, labelSize);
        }

        public static Rectangle GetLabelBounds(ICategoricalPlotSpace space, IEnumerable<Point> points, Size labelSize, LabelPlacementManualClosestDatapointRelative placement)
        {
            // Takes the point at the stored fraction of the plot area, snaps it to the nearest
            // data point and adds the stored offset. For example, 0.5, 0.25 on a 400 by 200 area
            // at 10,10 gives 210,60 before snapping.
            return Rectangle.CenteredOn(GetClosestPointTo(space.Bounds.Point + new Vector(space.Bounds.Size.Width * placement.PercentageAcrossAxis.X, space.Bounds.Size.Height * placement.PercentageAcrossAxis.Y), points) + placement.Offset, labelSize);
        }

        public static Rectangle GetBoundsLabelPlacementManual(Rectangle parentBounds, Size labelSize, LabelPlacementManual placement)
        {
            // Percentage mode moves the anchor away from the parent's top-left corner, and pixel
            // mode builds up a separate offset; an axis in any other mode keeps the corner
            // coordinate.
            Vector pixelOffsetFromEdge = Vector.Zero;
            Point parentRelativePosition = parentBounds.Point;
            if(placement.X.Mode == Mode.PercentageAcross)
            {
                double x = parentBounds.Width * placement.X.Value;
                parentRelativePosition += new Vector(x, 0.0);
            }
            else if(placement.X.Mode == Mode.PixelsFromEdge)
            {
                double pixelX = placement.X.Value;
                // Pixel values are signed by edge: zero or negative counts from the left edge,
                // positive from the right. With a parent 200 wide, 10 becomes an offset of 210,
                // which is 10 pixels past the right edge, and -10 lands 10 pixels left of the left
                // edge.
                if(pixelX > 0.0)
                {
                    pixelX += parentBounds.Width;
                }

                pixelOffsetFromEdge += new Vector(pixelX, 0.0);
            }

            if(placement.Y.Mode == Mode.PercentageAcross)
            {
                double y = parentBounds.Height * placement.Y.Value;
                parentRelativePosition += new Vector(0.0, y);
            }
            else if(placement.Y.Mode == Mode.PixelsFromEdge)
            {
                double pixelY = placement.Y.Value;
                if(pixelY > 0.0)
                {
                    pixelY += parentBounds.Height;
                }

                pixelOffsetFromEdge += new Vector(0.0, pixelY);
            }

            return Rectangle.CenteredOn(parentRelativePosition + pixelOffsetFromEdge, labelSize);
        }

        public static Rectangle GetPieLabelBounds(PieSegmentMapElement segment, Size labelSize, ILabelPlacementManual placement)
        {
            double radius = segment.Radius;
            double donutSize = segment.Style.DonutSize;
            if(placement is LabelPlacementManualInnerRadial innerRadial)
            {
                // The angle is interpolated across the segment's sweep from its left edge, so a
                // fraction of 0.5 falls on the middle of the sweep.
                Vector delta = Vector.DirectionFromEuler(segment.LeftEdgeAngle + (segment.SweepAngle * innerRadial.FractionFromLeftEdge));
                Vector direction = delta.Normalized();
                // Starts at the hole radius, since DonutSize is a fraction of the full radius,
                // then moves outward by a fraction of the ring width. For radius 100, DonutSize
                // 0.5 and fraction 0.4 that is 50 + 0.4 × 50 = 70 from the center.
                Point labelAnchor = segment.Center + (direction * donutSize * radius);
                double pieWidth = radius - (donutSize * radius);
                return CalculateBounds(labelAnchor + (direction * pieWidth * innerRadial.FractionFromInnerEdge), labelSize);
            }
            else if(placement is LabelPlacementManualOuterRadial outerRadial)
            {
                // Rotates the stored angle away from the segment's center angle and scales the ray
                // to the radius plus the stored distance beyond the rim.
                Vector direction = Vector.DirectionFromEuler(segment.CenterAngle + outerRadial.Angle) * (radius + outerRadial.Offset);
                return CalculateBounds(segment.Center + direction, labelSize);
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        public static ILabelPlacementManual GetPlacement(PieSegmentMapElement segment, Rectangle labelBounds)
        {
            double radius = segment.Radius;
            Vector centerToLabelCenter = labelBounds.Center - segment.Center;
            // A center within the radius, including one in the donut hole, becomes an inner radial
            // placement; anything farther out is measured from the rim.
            if(centerToLabelCenter.Length() <= segment.Radius)
            {
                double degreesBetween = Vector.DegreesBetween(centerToLabelCenter, Vector.DirectionFromEuler(segment.LeftEdgeAngle));
                // A zero-length vector, such as a label centered exactly on the pie center, has no
                // angle, so it falls back to the left edge.
                if(!degreesBetween.IsFinite())
                {
                    degreesBetween = 0;
                }

                // keep angle in range [0,360]
                if(degreesBetween < 0)
                {
                    degreesBetween += 360;
                }

                // A zero sweep makes this division non-finite, and the fallback puts the label on
                // the left edge.
                double fractionFromLeftEdge = degreesBetween / segment.SweepAngle;
                if(!fractionFromLeftEdge.IsFinite())
                {
                    fractionFromLeftEdge = 0;
                }

                // Here pieWidth is the hole radius and labelWidth is the ring width, the reverse
                // of how GetPieLabelBounds names them. Clamping makes a center inside the hole
                // give 0. A center 70 from the pie center, with radius 100 and DonutSize 0.5,
                // gives (70 - 50) / 50 = 0.4.
                double pieWidth = segment.Style.DonutSize * radius;
                double labelWidth = radius - pieWidth;
                double fractionFromInnerEdge = (MathUtility.Clamp(centerToLabelCenter.Length(), pieWidth, radius) - pieWidth) / labelWidth;
                if(!fractionFromInnerEdge.IsFinite())
                {
                    fractionFromInnerEdge = 0;
                }

                return new LabelPlacementManualInnerRadial(fractionFromLeftEdge, fractionFromInnerEdge);
            }
            else
            {
                Vector direction = Vector.DirectionFromEuler(segment.CenterAngle);
                double degreesBetween = Vector.DegreesBetween(centerToLabelCenter, direction);
                if(!degreesBetween.IsFinite())
                {
                    degreesBetween = 0;
                }

                // Always positive in this branch, and it is added back to the radius by
                // GetPieLabelBounds.
                double distanceFromEdge = centerToLabelCenter.Length() - radius;
                return new LabelPlacementManualOuterRadial(degreesBetween, distanceFromEdge);
            }
        }

        /// <summary>
        /// Inverse of GetBoundsLabelPlacementManual: an axis whose center is inside the parent or
        /// on its right or bottom edge is stored as a fraction, otherwise as pixels from the nearer edge.
        /// </summary>
        public static LabelPlacementManual GetPlacement(Rectangle parentBounds, Rectangle labelBounds)
        {
            Point labelCenter = labelBounds.Center;
            // A center exactly on the left or top edge is stored in pixel mode with value 0; one
            // on the right or bottom edge is stored as a fraction.
            bool isWithinX = labelCenter.X.GreaterThan(parentBounds.Left)
                && !labelCenter.X.GreaterThan(parentBounds.Right);
            bool isWithinY = labelCenter.Y.GreaterThan(parentBounds.Top)
                && !labelCenter.Y.GreaterThan(parentBounds.Bottom);
            double percentageAcrossX = (labelCenter.X - parentBounds.Left) / parentBounds.Width;
            double percentageAcrossY = (labelCenter.Y - parentBounds.Top) / parentBounds.Height;
            double placementValueX;
            double placementValueY;
            if(isWithinX)
            {
                placementValueX = percentageAcrossX;
            }
            else
            {
                // The sign rule matches GetBoundsLabelPlacementManual: the value is positive past
                // the right edge and zero or negative measured from the left edge.
                placementValueX = percentageAcrossX > 1
                    ? labelCenter.X - parentBounds.Right
                    : labelCenter.X - parentBounds.Left;
            }

            if(isWithinY)
            {
                placementValueY = percentageAcrossY;
            }
            else
            {
                placementValueY = percentageAcrossY > 1
                    ? labelCenter.Y - parentBounds.Bottom
                    : labelCenter.Y - parentBounds.Top;
            }

            return new LabelPlacementManual(new Coordinate(placementValueX, isWithinX ? Mode.PercentageAcross : Mode.PixelsFromEdge),
                new Coordinate(placementValueY, isWithinY ? Mode.PercentageAcross : Mode.PixelsFromEdge));
        }

        public static LabelPlacementManualClosestDatapointRelative GetPlacement(ICategoricalPlotSpace space,
            IEnumerable<Point> points, Rectangle labelBounds)
        {
            Point closestPoint = GetClosestPointTo(labelBounds.Center, points);
            Vector delta = labelBounds.Center - space.Bounds.Point;
            // Stores the label center both as a fraction of the plot area and as an offset from
            // its nearest data point, which are the two inputs the closest-datapoint
            // GetLabelBounds combines.
            return new LabelPlacementManualClosestDatapointRelative(new Vector(delta.X / space.Bounds.Width, delta.Y / space.Bounds.Height), labelBounds.Center - closestPoint);
        }

        public static LabelPlacementManualPlotPosition GetManualPlotPlacement(ICategoricalPlotSpace categoricalPlotSpace, Rectangle labelBounds)
        {
            Point centerOfLabelPointPos = labelBounds.Center;
            // Mapping to virtual space and back may not return the same point, and storing the
            // difference lets the center be rebuilt exactly.
            Point normalDatapointPos = categoricalPlotSpace.GetVirtualPositionFromPageRelativePosition(centerOfLabelPointPos);
            Point normalDatapointPixellokation = categoricalPlotSpace.GetPageRelativePositionFromVirtualPosition(normalDatapointPos);
            Vector diffForCursorToDatapoint = centerOfLabelPointPos - normalDatapointPixellokation;

            return new LabelPlacementManualPlotPosition(normalDatapointPos, diffForCursorToDatapoint);
        }

        public static Rectangle GetSeriesLabelBounds(ISeriesMapElement seriesMapElement, Size labelSize, LabelPlacementManualRelative placement)
        {
            // Stacked bars use the bounding box center as the anchor, and clustered bars use the
            // anchor SeriesLabelModule derives from the bar point and chart direction. Both then
            // add the stored offset.
            if(seriesMapElement is StackedBarSeriesMapElement)
            {
                return GetStackedLabelBounds(seriesMapElement.BoundingBox, placement, labelSize);
            }
            else if(seriesMapElement is ClusteredBarSeriesMapElement bar)
            {
                return Rectangle.CenteredOn(SeriesLabelModule.GetClusteredSeriesLabelAnchoring(bar.BarPoint, bar.ChartDirection).Item1 + placement.Offset, labelSize);
            }
            else
            {
                return Rectangle.Empty;
            }
        }

        public static ILabelPlacementManual GetSeriesPlacement(ISeriesMapElement seriesMapElement, Rectangle labelBounds)
        {
            // A label touching the element's bounding box, with no margin, is stored as fractions
            // across the box; otherwise it is stored as an offset from the box center.
            if(labelBounds.CollidesWith(seriesMapElement.BoundingBox, 0))
            {
                return GetInnerSeriesPlacement(seriesMapElement, labelBounds);
            }
            else
            {
                return GetOuterSeriesPlacement(seriesMapElement, labelBounds);
            }
        }

        public static Rectangle GetStackedLabelBounds(this Rectangle parentBounds, LabelPlacementManualRelative placement, Size labelSize)
        {
            return Rectangle.CenteredOn(parentBounds.Center + placement.Offset, labelSize);
        }

        private static Rectangle CalculateBounds(Point position, Size labelSize)
        {
            return Rectangle.CenteredOn(position, labelSize);
        }

        private static Point GetClosestPointTo(Point point, IEnumerable<Point> points)
        {
            // With no points the origin is returned, so offsets are then measured from Point.Zero.
            if(!points.Any())
            {
                return Point.Zero;
            }

            // Chooses by Euclidean distance, and when points tie, the first one MinByFast returns
            // is used.
            return points.MinByFast(x => (point - x).Length()).First();
        }

        private static LabelPlacementManualInner GetInnerSeriesPlacement(ISeriesMapElement seriesMapElement, Rectangle labelBounds)
        {
            Point labelCenter = labelBounds.Center;
            Rectangle boundingBox = seriesMapElement.BoundingBox;
            Point topLeft = boundingBox.Point;
            Point bottomRight = topLeft + new Vector(boundingBox.Width, boundingBox.Height);
            double percentageAcrossX = (labelCenter.X - topLeft.X) / (bottomRight.X - topLeft.X);
            double percentageAcrossY = (labelCenter.Y - topLeft.Y) / (bottomRight.Y - topLeft.Y);
            // A zero-width or zero-height box makes a fraction non-finite, so GetSeriesPlacement
            // can return null.
            if(!percentageAcrossX.IsFinite() || !percentageAcrossY.IsFinite())
            {
                return null;
            }

            return new LabelPlacementManualInner(percentageAcrossX, percentageAcrossY);
        }

        private static LabelPlacementManualRelative GetOuterSeriesPlacement(ISeriesMapElement seriesMapElement, Rectangle labelBounds)
        {
            return new LabelPlacementManualRelative(labelBounds.Center - seriesMapElement.BoundingBox.Center);
        }
    }
}
