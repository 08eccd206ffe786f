/*
 * Builds a rectangular callout: the box plus a triangular pointer whose tip is the adjustment
 * point and whose base lies on one edge. The tip comes from the callout's offsets from the centre,
 * given as fractions of the box size. The signs and sizes of those offsets choose one of eight
 * edge positions, and that position fixes the two base points. The rectangle and triangle are
 * grouped, widened by the line weight, given selection and adjustment points, then the base
 * transforms and rotation. The single adjustment handle sits on the tip.
 */
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class RectangularCalloutGeometry : RotatableOutlineGeometry
    {
        /// <summary>
        /// The first word names the edge carrying the pointer's base, the second the half of that
        /// edge. LeftTop lies on the upper half of the left edge; TopLeft lies on the left half of
        /// the top edge.
        /// </summary>
        private enum CalloutPosition
        {
            LeftTop,
            TopLeft,
            TopRight,
            RightTop,
            RightBottom,
            BottomRight,
            BottomLeft,
            LeftBottom
        }

        /// <summary>
        /// Both are fractions of the edge length: the base starts c_centerOffset from the edge's
        /// middle and ends c_cornerOffset from the nearer corner. For a height of 100, LeftTop runs
        /// from y 42 to y 16.5.
        /// </summary>
        private const float c_centerOffset = 0.08f;
        private const float c_cornerOffset = 0.165f;

        private readonly RectangularCallout _rectangularCallout;

        public RectangularCalloutGeometry(RectangularCallout rectangularCallout, float lineWeight, float rotation) 
            : base(lineWeight, rotation)
        {
            _rectangularCallout = rectangularCallout;
        }

        /// <summary>
        /// Offset 0 lands on the centre and plus or minus 0.5 on an edge; larger values put the tip
        /// outside the box. Width 200 with XOffsetFromCenter 0.7 gives x 240, 40 past the right
        /// edge.
        /// </summary>
        private Point CalculateAdjustmentPoint(Rect boundingBox)
        {
            var x = boundingBox.Width * (0.5f + _rectangularCallout.XOffsetFromCenter);
            var y = boundingBox.Height * (0.5f + _rectangularCallout.YOffsetFromCenter);

            return new Point(boundingBox.Left + x, boundingBox.Top + y);
        }

        private (Point startPoint, Point endPoint) CalculateCalloutTriangleBasePoints(Rect boundingBox, CalloutPosition position)
        {
            // Coordinates are relative to the box's top-left corner and default to zero, which
            // puts left-edge cases at x 0 and top-edge cases at y 0. In each case the start point
            // lies nearer the edge's middle and the end point nearer the corner.
            double startX = 0, startY = 0, endX = 0, endY = 0;
            switch (position)
            {
                case CalloutPosition.LeftTop:
                    startY = (0.5f - c_centerOffset) * boundingBox.Height;
                    endY = c_cornerOffset * boundingBox.Height;
                    break;
                case CalloutPosition.LeftBottom:
                    startY = (0.5f + c_centerOffset) * boundingBox.Height;
                    endY = (1 - c_cornerOffset) * boundingBox.Height;
                    break;
                case CalloutPosition.RightTop:
                    startX = boundingBox.Width;
                    startY = (0.5f - c_centerOffset) * boundingBox.Height;
                    endX = boundingBox.Width;
                    endY = c_cornerOffset * boundingBox.Height;
                    break;
                case CalloutPosition.RightBottom:
                    startX = boundingBox.Width;
                    startY = (0.5f + c_centerOffset) * boundingBox.Height;
                    endX = boundingBox.Width;
                    endY = (1 - c_cornerOffset) * boundingBox.Height;
                    break;
                case CalloutPosition.TopLeft:
                    startX = (0.5f - c_centerOffset) * boundingBox.Width;
                    endX = c_cornerOffset * boundingBox.Width;
                    break;
                case CalloutPosition.TopRight:
                    startX = (0.5f + c_centerOffset) * boundingBox.Width;
                    endX = (1 - c_cornerOffset) * boundingBox.Width;
                    break;
                case CalloutPosition.BottomLeft:
                    startX = (0.5f - c_centerOffset) * boundingBox.Width;
                    startY = boundingBox.Height;
                    endX = c_cornerOffset * boundingBox.Width;
                    endY = boundingBox.Height;
                    break;
                case CalloutPosition.BottomRight:
                    startX = (0.5f + c_centerOffset) * boundingBox.Width;
                    startY = boundingBox.Height;
                    endX = (1 - c_cornerOffset) * boundingBox.Width;
                    endY = boundingBox.Height;
                    break;
            }

            var startPoint = new Vector(startX, startY);
            var endPoint = new Vector(endX, endY);

            return (boundingBox.TopLeft + startPoint, boundingBox.TopLeft + endPoint);
        }

        /// <summary>
        /// The signs of the offsets pick the quadrant. The larger magnitude then decides whether
        /// the pointer leaves a side edge or the top or bottom edge, compared in box-relative
        /// units. Zero offsets count as left and top, so (0, 0) gives LeftTop. Ties go to LeftTop,
        /// LeftBottom, TopRight and BottomRight in the four quadrants. X -0.3, Y -0.1 gives
        /// LeftTop; X -0.1, Y -0.3 gives TopLeft.
        /// </summary>
        private CalloutPosition ResolveCalloutPosition()
        {
            if (_rectangularCallout.XOffsetFromCenter <= 0)
            {
                if (_rectangularCallout.YOffsetFromCenter <= 0)
                {
                    return _rectangularCallout.XOffsetFromCenter <= _rectangularCallout.YOffsetFromCenter ? CalloutPosition.LeftTop : CalloutPosition.TopLeft;
                }
                else
                {
                    return Math.Abs(_rectangularCallout.XOffsetFromCenter) >= _rectangularCallout.YOffsetFromCenter ? CalloutPosition.LeftBottom : CalloutPosition.BottomLeft;
                }
            }
            else
            {
                if (_rectangularCallout.YOffsetFromCenter <= 0)
                {
                    return Math.Abs(_rectangularCallout.YOffsetFromCenter) >= _rectangularCallout.XOffsetFromCenter ? CalloutPosition.TopRight : CalloutPosition.RightTop;
                }
                else
                {
                    return _rectangularCallout.XOffsetFromCenter <= _rectangularCallout.YOffsetFromCenter ? CalloutPosition.BottomRight : CalloutPosition.RightBottom;
                }
            }
        }

        public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            var adjustmentPoint = CalculateAdjustmentPoint(geometryPackage.BoundingBox);
            
            return geometryPackage.CreateAdjustmentPointGeometry(adjustmentPoint.X, adjustmentPoint.Y);
        }

        public override Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            Geometry rectangleGeometry = new System.Windows.Media.RectangleGeometry(boundingBox);

            var adjustmentPoint = CalculateAdjustmentPoint(geometryPackage.BoundingBox);

            var calloutPosition = ResolveCalloutPosition();
            var (startPoint, endPoint) = CalculateCalloutTriangleBasePoints(boundingBox, calloutPosition);

            var segment1 = new LineSegment(adjustmentPoint, true);
            var segment2 = new LineSegment(endPoint, true);


            // The closed figure runs start, tip, end, forming the triangle whose base lies on the
            // box edge.
            var fig = new PathFigure(startPoint, new[] { segment1, segment2 }, true);
            var calloutPathGeometry = new System.Windows.Media.PathGeometry(new[] { fig });

            // GeometryGroup defaults to EvenOdd, under which any area covered by both the
            // rectangle and the triangle would be left unfilled; Nonzero is set instead.
            rectangleGeometry = new GeometryGroup
            {
                Children = {
                    rectangleGeometry,
                    calloutPathGeometry
                },
                FillRule = FillRule.Nonzero
            };

            rectangleGeometry = AddOutline(rectangleGeometry);
            rectangleGeometry = AddSelectionPoints(rectangleGeometry, geometryPackage);
            rectangleGeometry = AddAdjustmentPoints(rectangleGeometry, geometryPackage);

            rectangleGeometry.Transform = GetTransforms(geometryPackage);

            return rectangleGeometry;
        }
    }
}
