/*
 * Places data labels for line-chart points into an immutable-style arrange map.
 * ArrangeSeriesLabels walks every unclipped labelled point and asks TryCreateSeriesLabel for a
 * label element. TryCreateSeriesLabel takes a normal to the line from
 * CalculateLabelOffsetDirection and picks a side according to the label's placement type. The
 * element is then built either by the box-based CreateLabel, which also records an opposite-side
 * alternate, or by CreateManualLabel. Non-manual labels are slid along the line by the collision
 * module, filtered to axis elements, before each label is added to the map, so later labels see
 * earlier ones.
 */
using Dratanor.Oak.Core.PlotRendering.Mapping;
namespace Dratanor.Oak.Core.PlotRendering.Modules {
    public static class LineLabelModule {
        public static IPlotArrangeMap ArrangeSeriesLabels(ValuePointContainer<LinePoint> valuePoints, Dratanor.Library.Geometry.Vector chartDirection, IPlotArrangeMap arrangeMap) {
            foreach (SeriesData<LinePoint> series in valuePoints.Series) {
                // Materialised once so that the neighbour lookups by index below work on a stable
                // array.
                LinePoint[] points = System.Linq.Enumerable.ToArray<LinePoint>(series.Values);
                for (int index = 0; index < points.Length; index++) {
                    LinePoint point = points[index];
                    // The two clipping flags are OR-ed, so a non-zero flag in either one drops the
                    // label for this point.
                    if (point.Label != null && (point.ValueClipping | point.PositionClipping) == 0) {
                        Dratanor.Oak.Core.PlotRendering.Mapping.LabelMapElement labelElement = TryCreateSeriesLabel(points, index, chartDirection);
                        if (labelElement != null) {
                            // Labels that report IsManual keep the position they were built with;
                            // only the others are shifted to avoid collisions.
                            if (!labelElement.IsManual) {
                                Dratanor.Library.Geometry.Vector forward;
                                // The slide direction follows the line toward the next point. The
                                // last point looks back at its predecessor instead. A single-point
                                // series compares the point with itself and gets a zero vector.
                                if (index < points.Length - 1) {
                                    forward = points[index + 1].Location - point.Location;
                                } else {
                                    forward = points[System.Math.Max(index - 1, 0)].Location - point.Location;
                                }
                                Dratanor.Library.Geometry.Vector direction = forward.Normalized();
                                // The offset is applied only when normalisation gave a unit
                                // vector, which a zero forward vector cannot give.
                                if (Dratanor.Library.Extensions.DoubleExtensions.IsCloseTo(direction.Length(), 1d)) {
                                    Dratanor.Library.Geometry.Vector offset = CollisionModule.OffsetToAvoidCollisions(arrangeMap, direction, AxisFilter, new ICollidablePlotElement[] { labelElement });
                                    labelElement = labelElement.Offset(offset);
                                }
                            }
                            // Add returns the map to use next, so reassigning is needed for later
                            // labels to collide with this one.
                            arrangeMap = arrangeMap.Add(labelElement);
                        }
                    }
                }
            }
            return arrangeMap;
        }
        /// <summary>
        /// Returns a unit normal to the line at the point. Previous and next are pushed one
        /// chartDirection further out, so an end point never produces a zero segment. For example,
        /// a lone point with chartDirection (1,0) gets both segments equal to (1,0), so the
        /// bisector is (1,0). Interior example with Right: points (0,0),(1,1),(2,0) give segments
        /// (2,1) and (2,−1). Their normalised sum is (1,0), and because 0.447 &gt; −0.447 it is
        /// rotated clockwise.
        /// </summary>
        public static Dratanor.Library.Geometry.Vector CalculateLabelOffsetDirection(LinePoint[] points, int pointIndex, Dratanor.Library.Geometry.Vector chartDirection) {
            LinePoint point = points[pointIndex];
            int previousIndex = PreviousIndex(pointIndex);
            int nextIndex = NextIndex(points, pointIndex);
            Dratanor.Library.Geometry.Point current = point.Location;
            Dratanor.Library.Geometry.Point previous = points[previousIndex].Location - chartDirection;
            Dratanor.Library.Geometry.Point next = points[nextIndex].Location + chartDirection;
            Dratanor.Library.Geometry.Vector currentToPrevious = (current - previous).Normalized();
            Dratanor.Library.Geometry.Vector nextToCurrent = (next - current).Normalized();
            // This is the bisector of the incoming and outgoing directions, i.e. the local
            // tangent, before it is turned to a normal.
            Dratanor.Library.Geometry.Vector direction = (currentToPrevious + nextToCurrent).Normalized();
            if (IsLessThanOrClose(currentToPrevious, nextToCurrent, chartDirection)) {
                direction = direction.CounterClockwiseOrthogonal();
            } else {
                direction = direction.ClockwiseOrthogonal();
            }
            return direction;
        }
        /// <summary>
        /// Builds a marker shape at the anchor and reports through the last argument whether the
        /// label bounds stay clear of it.
        /// </summary>
        public static Dratanor.Oak.Core.PlotRendering.Mapping.LabelAnchoring CalculateManualElementAnchoring(Dratanor.Library.Geometry.Rectangle labelBounds, LinePlotElementStyle style, Dratanor.Library.Geometry.Point anchorLocation) {
            // Stays 0 when there is no marker, which yields a zero-radius circle below. Only
            // MarkerWidth is used, so the marker shape is treated as square.
            uint markerExtent = 0u;
            if (style.MarkerKind != Dratanor.Oak.Core.Enums.MarkerKind.None) {
                markerExtent += style.MarkerWidth;
            }
            Dratanor.Library.Geometry.Size markerSize = new Dratanor.Library.Geometry.Size(markerExtent, markerExtent);
            Dratanor.Elements.Primitives.IArrangeMapPrimitive marker;
            if (style.MarkerKind == Dratanor.Oak.Core.Enums.MarkerKind.Square) {
                marker = new Dratanor.Elements.Primitives.RectanglePrimitive(Dratanor.Library.Geometry.Rectangle.CenteredOn(anchorLocation, markerSize));
            } else {
                marker = new Dratanor.Elements.Primitives.CirclePrimitive(new Dratanor.Library.Geometry.Circle(anchorLocation, markerSize.Width / 2d));
            }
            return Dratanor.Oak.Core.PlotRendering.Mapping.LabelAnchoring.Create(marker, labelBounds, !marker.CollidesWith(labelBounds));
        }
        /// <summary>
        /// The predicate handed to the collision module; it matches only axis and axis-line
        /// elements.
        /// </summary>
        private static bool AxisFilter(ICollidablePlotElement element) {
            return element is IAxisMapElement || element is IAxisLineMapElement;
        }
        /// <summary>
        /// Measures the label without constraints. It then places the label on the box edge facing
        /// direction, with its own matching edge anchored there and pushed out by pushOut. The
        /// mirrored placement is stored as the single alternate position.
        /// </summary>
        private static Dratanor.Oak.Core.PlotRendering.Mapping.LabelMapElement CreateLabel(Dratanor.Library.Geometry.Rectangle box, ChartLabel label, Dratanor.Library.Geometry.Vector direction, double pushOut) {
            Dratanor.Elements.Results.MeasureResult measureResult = label.Element.Measure(Dratanor.Library.Geometry.Size.Infinite);
            Dratanor.Library.Geometry.Size labelSize = measureResult.DesiredSize;
            (Dratanor.Library.Geometry.Rectangle bounds, Dratanor.Oak.Core.PlotRendering.Mapping.LabelAnchoring anchoring) = PlaceLabel(direction);
            (Dratanor.Library.Geometry.Rectangle alternateBounds, Dratanor.Oak.Core.PlotRendering.Mapping.LabelAnchoring alternateAnchoring) = PlaceLabel(-direction);
            Dratanor.Oak.Core.PlotRendering.Mapping.LabelMapElementAlternatePosition element = new Dratanor.Oak.Core.PlotRendering.Mapping.LabelMapElementAlternatePosition(alternateBounds, alternateAnchoring);
            return Dratanor.Oak.Core.PlotRendering.Mapping.LabelMapElement.Create(label, bounds).WithAnchoring(anchoring, Dratanor.Foundation.FunctionalList.Create(System.Collections.Immutable.ImmutableArray.Create(element)));

            (Dratanor.Library.Geometry.Rectangle, Dratanor.Oak.Core.PlotRendering.Mapping.LabelAnchoring) PlaceLabel(Dratanor.Library.Geometry.Vector directionalVector) {
                Dratanor.Library.Geometry.Point point = LabelMapElementModule.CalculateGlobalAnchorPoint(box, directionalVector);
                Dratanor.Library.Geometry.Vector anchor = LabelMapElementModule.CalculateLocalEdgeAnchor(labelSize, directionalVector);
                // Moves the label so its local edge anchor lands on the box's anchor point, then
                // shifts it pushOut units further along the direction.
                Dratanor.Library.Geometry.Point origin = point - anchor + directionalVector * pushOut;
                Dratanor.Library.Geometry.Rectangle item = new Dratanor.Library.Geometry.Rectangle(origin.X, origin.Y, labelSize.Width, labelSize.Height);
                // The anchor is a zero-radius circle at the box point, and no connector line is
                // drawn.
                Dratanor.Oak.Core.PlotRendering.Mapping.LabelAnchoring item2 = new Dratanor.Oak.Core.PlotRendering.Mapping.LabelAnchoring(Dratanor.Elements.Primitives.CirclePrimitive.Create(point, 0.0), pushOut, anchor, DrawLine: false, HasBeenPushedOutFromAxis: false, OverrideRenderAnchor: null);
                return (item, item2);
            }
        }
        private static Dratanor.Oak.Core.PlotRendering.Mapping.LabelMapElement CreateLabel(Dratanor.Library.Geometry.Point location, ChartLabel label, LinePlotElementStyle style, Dratanor.Library.Geometry.Vector direction) {
            // The box around the point covers the marker, if any. When the line is visible, it is
            // widened via Size.Max with a line-thickness square.
            Dratanor.Library.Geometry.Size size = ((style.MarkerKind == Dratanor.Oak.Core.Enums.MarkerKind.None) ? Dratanor.Library.Geometry.Size.Empty : new Dratanor.Library.Geometry.Size(style.MarkerWidth, style.MarkerHeight));
            if (!style.LineColor.IsFullyTransparent) {
                size = Dratanor.Library.Geometry.Size.Max(size, new Dratanor.Library.Geometry.Size(style.LineThickness, style.LineThickness));
            }
            // A push-out of 1.0 leaves a one-unit gap between the point's box and the label.
            return CreateLabel(Dratanor.Library.Geometry.Rectangle.CenteredOn(location, size), label, direction, 1.0);
        }
        private static Dratanor.Oak.Core.PlotRendering.Mapping.LabelMapElement CreateManualLabel(ChartLabel label, Dratanor.Library.Geometry.Point point, Dratanor.Library.Geometry.Vector offset, LinePlotElementStyle style) {
            Dratanor.Library.Geometry.Size desiredSize = label.Element.Measure(Dratanor.Library.Geometry.Size.Infinite).DesiredSize;
            // The label is centred on the point plus the user offset, and the anchoring is then
            // checked against the marker at the unshifted point. No alternate positions are
            // supplied.
            Dratanor.Library.Geometry.Rectangle rectangle = Dratanor.Library.Geometry.Rectangle.CenteredOn(point + offset, desiredSize);
            Dratanor.Oak.Core.PlotRendering.Mapping.LabelAnchoring anchoring = CalculateManualElementAnchoring(rectangle, style, point);
            return Dratanor.Oak.Core.PlotRendering.Mapping.LabelMapElement.Create(label, rectangle).WithAnchoring(anchoring, null);
        }
        /// <summary>
        /// Only Down and Right chart directions compare components; any other direction returns
        /// false, so the caller always rotates clockwise.
        /// </summary>
        private static bool IsLessThanOrClose(Dratanor.Library.Geometry.Vector currentToPrevious, Dratanor.Library.Geometry.Vector nextToCurrent, Dratanor.Library.Geometry.Vector chartDirection) {
            if (chartDirection == Dratanor.Library.Geometry.Vector.Down) {
                return Dratanor.Library.Extensions.DoubleExtensions.IsLessThanOrCloseTo(nextToCurrent.X, currentToPrevious.X);
            }
            if (chartDirection == Dratanor.Library.Geometry.Vector.Right) {
                return Dratanor.Library.Extensions.DoubleExtensions.IsLessThanOrCloseTo(currentToPrevious.Y, nextToCurrent.Y);
            }
            return false;
        }
        /// <summary>
        /// A zero dot product counts as outer. TryCreateSeriesLabel passes chartDirection as
        /// forward, so outer means the counterclockwise side of the chart direction.
        /// </summary>
        private static bool IsOuter(Dratanor.Library.Geometry.Vector forward, Dratanor.Library.Geometry.Vector toLabelSlot) {
            return Dratanor.Library.Geometry.Vector.Dot(toLabelSlot, forward.CounterClockwiseOrthogonal()) >= 0.0;
        }
        /// <summary>
        /// Clamps at the end, so the last point is its own next neighbour. This matches
        /// PreviousIndex clamping at 0.
        /// </summary>
        private static int NextIndex(LinePoint[] points, int pointIndex) {
            if (pointIndex != points.Length - 1) {
                return pointIndex + 1;
            }
            return points.Length - 1;
        }
        private static int PreviousIndex(int pointIndex) {
            if (pointIndex != 0) {
                return pointIndex - 1;
            }
            return 0;
        }
        /// <summary>
        /// A null placement yields null, which ArrangeSeriesLabels skips. The normal is computed
        /// before the placement type is inspected, even for manual placements that ignore it.
        /// </summary>
        private static Dratanor.Oak.Core.PlotRendering.Mapping.LabelMapElement TryCreateSeriesLabel(LinePoint[] points, int pointIndex, Dratanor.Library.Geometry.Vector chartDirection) {
            LinePoint linePoint = points[pointIndex];
            Dratanor.Library.Geometry.Vector vector = CalculateLabelOffsetDirection(points, pointIndex, chartDirection);
            Dratanor.Oak.Core.Plotting.ILabelPlacement labelPlacement = linePoint.Label?.LabelPlacement;
            if (labelPlacement != null) {
                if (labelPlacement is Dratanor.Oak.Core.Plotting.LabelPlacementPointInner) {
                    // Point-inner flips the normal onto the non-outer side of the chart direction.
                    Dratanor.Library.Geometry.Vector direction = (IsOuter(chartDirection, vector) ? (-vector) : vector);
                    return CreateLabel(linePoint.Location, linePoint.Label, linePoint.Style, direction);
                }
                Dratanor.Oak.Core.Plotting.LabelPlacementManualRelative labelPlacementManualRelative = labelPlacement as Dratanor.Oak.Core.Plotting.LabelPlacementManualRelative;
                if (labelPlacementManualRelative != null) {
                    return CreateManualLabel(linePoint.Label, linePoint.Location, labelPlacementManualRelative.Offset, linePoint.Style);
                }
                if (labelPlacement is Dratanor.Oak.Core.Plotting.LabelPlacementOutside) {
                    // Outside uses the computed normal unchanged, whichever side that is.
                    return CreateLabel(linePoint.Location, linePoint.Label, linePoint.Style, vector);
                }
                if (labelPlacement is Dratanor.Oak.Core.Plotting.LabelPlacementInside) {
                    // Inside takes the same side as the default branch, but fills the label
                    // background with the line colour.
                    return CreateLabel(linePoint.Location, linePoint.Label, linePoint.Style, IsOuter(chartDirection, vector) ? vector : (-vector)).InjectBackgroundFill(linePoint.Style.LineColor);
                }
                // Any other placement type goes to the outer side.
                Dratanor.Library.Geometry.Vector direction2 = (IsOuter(chartDirection, vector) ? vector : (-vector));
                return CreateLabel(linePoint.Location, linePoint.Label, linePoint.Style, direction2);
            }
            return null;
        }
    }
}
