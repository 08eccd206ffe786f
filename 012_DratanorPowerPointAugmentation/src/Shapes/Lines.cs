/*
 * Describes how a line or connector shape is drawn. It picks a definition object from the
 * connector type, keeps the elbow drag adjustment in immutable definition objects, and computes
 * geometric points from the shape's bounding box and flip flags. Synchronize refreshes a
 * definition from a shape, returning the same object when nothing changed and a new one otherwise,
 * and Initialize writes a definition back to a shape. Straight lines give two points; elbow and
 * curved connectors share one calculation that gives a three-point path, or a five-point path when
 * there is a drag value.
 */
using System;
using System.Windows;

using Dratanor.Library.Extensions;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    using Point = System.Windows.Point;

    public class Lines
    {
        internal static ILineDefinitionInternal GetLineDefinition( Office.ConnectorType connectorType )
        {
            switch( connectorType )
            {
                // A mixed connector type is treated like a straight line.
                case Office.ConnectorType.Mixed:
                return new Lines.Line();
                case Office.ConnectorType.Straight:
                return new Lines.Line();
                case Office.ConnectorType.Elbow:
                return new Lines.StraightElbowConnector();
                case Office.ConnectorType.Curve:
                return new Lines.CurvedElbowConnector();
                default:
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Builds the connector path inside the box given by left, top, width and height, with the
        /// flips choosing the start corner. Without a drag value the path turns once, at a corner.
        /// With one it runs horizontally to a middle x, vertically to the other edge, then
        /// horizontally to the end.
        /// </summary>
        private static Lines.ConnectorPoints GetConnectorPoints(
            bool horizontalFlip, bool verticalFlip, float? dragPointValue,
            float left, float top, float width, float height )
        {
            var right = left + width;
            var bottom = top + height;

            if( !dragPointValue.HasValue )
            {
                Point start;
                Point middle;
                Point end;

                // Unflipped, the path goes left-top, right-top, right-bottom, and each flip
                // mirrors it; for example, both flips give right-bottom, left-bottom, left-top.
                if( verticalFlip )
                {
                    if( horizontalFlip )
                    {
                        start = new Point( right, bottom );
                        middle = new Point( left, bottom );
                        end = new Point( left, top );
                    }
                    else
                    {
                        start = new Point( left, bottom );
                        middle = new Point( right, bottom );
                        end = new Point( right, top );
                    }
                }
                else if( horizontalFlip )
                {
                    start = new Point( right, top );
                    middle = new Point( left, top );
                    end = new Point( left, bottom );
                }
                else
                {
                    start = new Point( left, top );
                    middle = new Point( right, top );
                    end = new Point( right, bottom );
                }

                return new Lines.ConnectorPoints( start, middle, end );
            }

            // The drag value is scaled by the width and measured from the start side.
            var offset = dragPointValue.Value;

            if( horizontalFlip )
            {
                // With a horizontal flip the middle is measured from the right edge: right 110,
                // width 100 and offset 0.3 give 110 - 30 = 80.
                var middle = right - offset * width;

                if( verticalFlip )
                {
                    var start = new Point( right, bottom );
                    var middleNearStart = new Point( middle, bottom );
                    var middleNearEnd = new Point( middle, top );
                    var end = new Point( left, top );

                    // The adjustment point sits on the vertical middle segment, halfway down the
                    // box; for example, top 20 and height 40 give y 40.
                    var adjustmentPoint = new Point( middle, top + height / 2 );

                    return new Lines.ConnectorPoints( start, middleNearStart, middleNearEnd, end, adjustmentPoint );
                }
                else
                {
                    var start = new Point( right, top );
                    var middleNearStart = new Point( middle, top );
                    var middleNearEnd = new Point( middle, bottom );
                    var end = new Point( left, bottom );

                    var adjustmentPoint = new Point( middle, top + height / 2 );

                    return new Lines.ConnectorPoints( start, middleNearStart, middleNearEnd, end, adjustmentPoint );
                }
            }
            else
            {
                // Unflipped, the middle is measured from the left edge: left 10, width 100 and
                // offset 0.3 give 10 + 30 = 40.
                var middle = left + offset * width;

                // A vertical flip only swaps which of top and bottom the path starts and ends on;
                // the middle x stays the same.
                if( verticalFlip )
                {
                    var start = new Point( left, bottom );
                    var middleNearStart = new Point( middle, bottom );
                    var middleNearEnd = new Point( middle, top );
                    var end = new Point( right, top );

                    var adjustmentPoint = new Point( middle, top + height / 2 );

                    return new Lines.ConnectorPoints( start, middleNearStart, middleNearEnd, end, adjustmentPoint );
                }
                else
                {
                    var start = new Point( left, top );
                    var middleNearStart = new Point( middle, top );
                    var middleNearEnd = new Point( middle, bottom );
                    var end = new Point( right, bottom );

                    var adjustmentPoint = new Point( middle, top + height / 2 );

                    return new Lines.ConnectorPoints( start, middleNearStart, middleNearEnd, end, adjustmentPoint );
                }
            }
        }

        /// <summary>
        /// Holds either a three-point path (start, middle, end) or a five-point path (start, two
        /// middle points, end, adjustment point). HasAdjustmentPoint tells which set is filled; the
        /// unused points are left at the default point (0, 0).
        /// </summary>
        public struct ConnectorPoints
        {
            private readonly Point _adjustment;
            private readonly Point _end;
            private readonly bool _hasAdjustmentPoint;
            private readonly Point _middleNearEnd;
            private readonly Point _middleNearStart;
            private readonly Point _middlePoint;
            private readonly Point _start;

            public ConnectorPoints( Point start, Point middle, Point end )
            {
                _start = start;
                _end = end;

                _middlePoint = middle;

                _middleNearStart = new Point();
                _adjustment = new Point();
                _middleNearEnd = new Point();

                _hasAdjustmentPoint = false;
            }

            /// <summary>
            /// Five-point form: Middle stays at (0, 0) and HasAdjustmentPoint is true.
            /// </summary>
            public ConnectorPoints( Point start, Point middleNearStart, Point middleNearEnd, Point end,
                Point adjustmentPoint )
            {
                _start = start;
                _middleNearStart = middleNearStart;
                _middlePoint = new Point();
                _middleNearEnd = middleNearEnd;
                _end = end;
                _adjustment = adjustmentPoint;

                _hasAdjustmentPoint = true;
            }

            public readonly Point AdjustmentPoint => _adjustment;

            public readonly Point End => _end;

            public readonly bool HasAdjustmentPoint => _hasAdjustmentPoint;

            public readonly Point MiddleNearEnd => _middleNearEnd;

            public readonly Point MiddleNearStart => _middleNearStart;

            public readonly Point Middle => _middlePoint;

            public readonly Point Start => _start;
        }

        /// <summary>
        /// Definition of a curved connector holding an optional drag value; it never changes after
        /// construction, so any change produces a new instance.
        /// </summary>
        public class CurvedElbowConnector : ILineDefinitionInternal
        {
            private readonly float? _dragPointValue;

            /// <summary>
            /// Parameterless form with no drag value, as returned for a shape without a single
            /// adjustment.
            /// </summary>
            internal CurvedElbowConnector()
            {
                _dragPointValue = new float?();
            }

            public CurvedElbowConnector( float? dragPointValue )
            {
                _dragPointValue = dragPointValue;
            }

            public float? DragPointValue => _dragPointValue;

            /// <summary>
            /// Compares the shape's adjustment with the stored drag value. If a single adjustment
            /// appears, disappears or moves beyond IsCloseTo tolerance, a new definition is
            /// returned; otherwise this instance is. A shape with any adjustment count other than 1
            /// counts as having none.
            /// </summary>
            ILineDefinitionInternal ILineDefinitionInternal.Synchronize( PowerPoint.IShape coreShape )
            {
                var coreDragPointValue = coreShape.Adjustments.Count == 1;
                if( coreDragPointValue && !_dragPointValue.HasValue )
                {
                    return new Lines.CurvedElbowConnector( coreShape.Adjustments[1] );
                }

                if( !coreDragPointValue && _dragPointValue.HasValue )
                {
                    return new Lines.CurvedElbowConnector();
                }

                // Reached with a stored value only, since the two cases above return when exactly
                // one side has a value.
                if( coreDragPointValue )
                {
                    var adjustmentValue = coreShape.Adjustments[1];
                    if( !adjustmentValue.IsCloseTo( _dragPointValue.Value ) )
                    {
                        return new Lines.CurvedElbowConnector( adjustmentValue );
                    }
                }

                return this;
            }

            /// <summary>
            /// Delegates to the shared point calculation, so the result has an adjustment point
            /// only when a drag value is stored.
            /// </summary>
            public Lines.ConnectorPoints GetPoints( bool horizontalFlip, bool verticalFlip,
                float left, float top, float width, float height )
            {
                return Lines.GetConnectorPoints(
                    horizontalFlip, verticalFlip, _dragPointValue, left, top, width, height );
            }

            /// <summary>
            /// Writes the stored drag value to the first adjustment (index 1), doing nothing if the
            /// shape has no adjustments or no value is stored.
            /// </summary>
            public void Initialize( PowerPoint.IShape coreShape )
            {
                if( coreShape.Adjustments.Count == 0 )
                {
                    return;
                }

                if( !_dragPointValue.HasValue )
                {
                    return;
                }

                coreShape.Adjustments[1] = _dragPointValue.Value;
            }
        }

        /// <summary>
        /// Start and end of a straight line inside the bounding box.
        /// </summary>
        public struct LinePoints
        {
            public LinePoints( Point start, Point end )
            {
                Start = start;
                End = end;
            }

            public Point End { get; }

            public Point Start { get; }
        }

        /// <summary>
        /// Definition of a straight line; it has no adjustment, so Synchronize always returns the
        /// same instance and Initialize does nothing.
        /// </summary>
        public class Line : ILineDefinitionInternal
        {
            ILineDefinitionInternal ILineDefinitionInternal.Synchronize( PowerPoint.IShape coreShape )
            {
                return this;
            }

            public Lines.LinePoints GetPoints( bool horizontalFlip, bool verticalFlip,
                float left, float top, float width, float height )
            {
                var right = left + width;
                var bottom = top + height;

                Point start;
                Point end;

                // The line runs corner to corner, unflipped from left-top to right-bottom, and
                // each flip mirrors the ends; a horizontal flip alone gives right-top to
                // left-bottom.
                if( horizontalFlip )
                {
                    if( verticalFlip )
                    {
                        start = new Point( right, bottom );
                        end = new Point( left, top );
                    }
                    else
                    {
                        start = new Point( right, top );
                        end = new Point( left, bottom );
                    }
                }
                else if( verticalFlip )
                {
                    start = new Point( left, bottom );
                    end = new Point( right, top );
                }
                else
                {
                    start = new Point( left, top );
                    end = new Point( right, bottom );
                }

                return new Lines.LinePoints( start, end );
            }

            public void Initialize( PowerPoint.IShape coreShape )
            {
            }
        }

        /// <summary>
        /// Definition of a straight elbow connector, with the same drag value handling and point
        /// calculation as CurvedElbowConnector.
        /// </summary>
        public class StraightElbowConnector : ILineDefinitionInternal
        {
            private readonly float? _dragPointValue;

            internal StraightElbowConnector()
            {
                _dragPointValue = new float?();
            }

            public StraightElbowConnector( float? dragPointValue )
            {
                _dragPointValue = dragPointValue;
            }

            public float? DragPointValue => _dragPointValue;

            /// <summary>
            /// Returns a new definition when the shape's single adjustment appears, disappears or
            /// moves beyond IsCloseTo tolerance from the stored value. Otherwise it returns this
            /// instance, which callers use to detect no change.
            /// </summary>
            ILineDefinitionInternal ILineDefinitionInternal.Synchronize( PowerPoint.IShape coreShape )
            {
                var coreDragPointValue = coreShape.Adjustments.Count == 1;

                if( coreDragPointValue && !_dragPointValue.HasValue )
                {
                    return new Lines.StraightElbowConnector( coreShape.Adjustments[1] );
                }

                if( !coreDragPointValue && _dragPointValue.HasValue )
                {
                    return new Lines.StraightElbowConnector();
                }

                if( coreDragPointValue )
                {
                    var adjustmentValue = coreShape.Adjustments[1];

                    if( _dragPointValue.HasValue && !adjustmentValue.IsCloseTo( _dragPointValue.Value ) )
                    {
                        return new Lines.StraightElbowConnector( adjustmentValue );
                    }
                }

                return this;
            }

            public Lines.ConnectorPoints GetPoints( bool horizontalFlip, bool verticalFlip,
                float left, float top, float width, float height )
            {
                return Lines.GetConnectorPoints(
                    horizontalFlip, verticalFlip, _dragPointValue, left, top, width, height );
            }

            /// <summary>
            /// Copies the stored drag value into the shape's first adjustment (index 1), skipping
            /// shapes without adjustments and definitions without a value.
            /// </summary>
            public void Initialize( PowerPoint.IShape coreShape )
            {
                if( coreShape.Adjustments.Count == 0 )
                {
                    return;
                }

                if( !_dragPointValue.HasValue )
                {
                    return;
                }

                coreShape.Adjustments[1] = _dragPointValue.Value;
            }
        }
    }
}
