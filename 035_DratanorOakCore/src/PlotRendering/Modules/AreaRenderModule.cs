/*
 * Builds filled stacked-area geometry for a categorical plot, with one band for each pair of
 * adjacent stacked series. CreateSeries walks the series in order and hands each pair to
 * RenderHardLine. RenderHardLine draws a top edge forward along the upper series and a bottom edge
 * backward along the lower one, and splits the band into runs wherever the point style changes.
 * Points inside the origin line's band are first pushed to its edge. Connectors that touch a
 * clipped point take a path that clamps them into the space bounds. SeriesSegmentDataBuilder
 * collects each run and turns it into a closed PathGeometry with coordinates relative to the
 * bounds' corner.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.InteropServices;
using Dratanor.Elements.Extensions;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Modules
{
    /// <summary>
    /// One rendered run of an area band: its fill geometry, the style shared by its points, and the
    /// data for each point.
    /// </summary>
    public readonly record struct SeriesSegmentData(PathGeometry Geometry, AreaPlotElementStyle Style, ImmutableArray<AreaSegmentData> Segments);
    /// <summary>
    /// Point is where the top edge starts and BasePoint is where the bottom edge ends; a run's
    /// closing entry carries empty Top and Bottom arrays.
    /// </summary>
    public readonly record struct AreaSegmentData(Point Point, Point BasePoint, ImmutableArray<ISegment> Top, ImmutableArray<ISegment> Bottom, ISyntaxNodePath NodeKey, Double Value);

    public static class AreaModule
    {
        /// <summary>
        /// N series give N-1 inner arrays, one per adjacent pair, and each inner array holds the
        /// style runs of that band.
        /// </summary>
        public static ImmutableArray<ImmutableArray<SeriesSegmentData>> CreateSeries(ValuePointContainerStacked<AreaPoint> valuePoints, ICategoricalPlotSpace space, Double originThickness, ChartDirection chartDirection)
        {
            var series = valuePoints.Series.ToArray();
            // A lone series has no lower neighbour to fill down to, so nothing is drawn.
            if(series.Length <= 1)
            {
                return ImmutableArray<ImmutableArray<SeriesSegmentData>>.Empty;
            }

            var current = series[0].Values.ToArray();
            var previous = Array.Empty<AreaPoint>();

            // The capacity equals the number of loop iterations, because MoveToImmutable needs the
            // count to match it exactly.
            var builder = ImmutableArray.CreateBuilder<ImmutableArray<SeriesSegmentData>>(series.Length - 1);
            for(var index = 1; index < series.Length; index++)
            {
                if(previous.Length == 0)
                {
                    // first allocation only
                    previous = series[index].Values.ToArray();
                }
                else
                {
                    // The reused buffer is filled by position, so each later series is expected to
                    // have the same number of points as the first one copied.
                    var idx = 0;
                    foreach(var point in series[index].Values)
                    {
                        previous[idx++] = point;
                    }
                }
                // The upper series (index) is passed first and the lower series (index - 1)
                // second, matching RenderHardLine's parameter order; AsImmutableArray wraps the
                // array without copying it.
                builder.Add(ImmutableCollectionsMarshal.AsImmutableArray(RenderHardLine(previous, current, space, originThickness, chartDirection).ToArray()));
                // The just-drawn upper series becomes the lower one, and its old lower buffer is
                // overwritten by the next series.
                var t = previous; previous = current; current = t;
            }
            return builder.MoveToImmutable();
        }

        public static IEnumerable<SeriesSegmentData> SeriesSegmentDataHard(AreaPoint[] currentSeries, AreaPoint[] prevSeries, ICategoricalPlotSpace space, Double originThickness, ChartDirection chartDirection)
        {
            return RenderHardLine(currentSeries, prevSeries, space, originThickness, chartDirection);
        }


        /// <summary>
        /// Example: origin 100 and thickness 4 give a buffer of 2; top Y 50 stays, and bottom Y
        /// 100.5 lies in the band, so it moves to 98, the edge on the area's side.
        /// </summary>
        private static (Point top, Point bottom) AdjustForOriginLine(Point top, Point bottom, Double origoHeight, Double originThickness)
        {
            var buffer = Math.Max(originThickness / 2, 0.5);
            // Smaller Y is higher, so a tie counts as top above; both points are pushed to the
            // same side of the band.
            var isTopAbove = top.Y < bottom.Y || top.Y.IsCloseTo(bottom.Y);
            // The comparisons are strict, so a point exactly on a band edge is left alone; only Y
            // is compared.
            if(top.Y < (origoHeight + buffer) && top.Y > (origoHeight - buffer))
            {
                top = isTopAbove ? new Point(top.X, origoHeight - buffer) : new Point(top.X, origoHeight + buffer);
            }
            if(bottom.Y < (origoHeight + buffer) && bottom.Y > (origoHeight - buffer))
            {
                bottom = isTopAbove ? new Point(bottom.X, origoHeight - buffer) : new Point(bottom.X, origoHeight + buffer);
            }
            return (top, bottom);
        }

        /// <summary>
        /// Draws an edge where at least one end is clipped; every emitted point is clamped into
        /// space.Bounds and shifted by offset.
        /// </summary>
        private static ImmutableArray<ISegment> RenderConnectorAdvanced(Point start, ClippingLocation startValueClipping, ClippingLocation startPositionClipping, Point end, ClippingLocation endValueClipping, ClippingLocation endPositionClipping, Vector offset, ICategoricalPlotSpace space)
        {
            // Same side of clipping.
            if(startValueClipping != ClippingLocation.None && startValueClipping == endValueClipping)
            {
                return ImmutableArray.Create<ISegment>(new LineSegment(space.Bounds.ClampPointToBounds(start) + offset, space.Bounds.ClampPointToBounds(end) + offset));
            }
            else
            {
                // Each end is replaced by a point built from LineRenderingModule's vector relative
                // to the other end, and end is computed from the already replaced start.
                var org_start = start;
                var org_end = end;
                start = end + LineRenderingModule.CalculateVectorFromNearestPointToInterpolatedClippedPoint(start, startValueClipping, startPositionClipping, end, space);
                end = start + LineRenderingModule.CalculateVectorFromNearestPointToInterpolatedClippedPoint(end, endValueClipping, endPositionClipping, start, space);
                // Counts the main segment plus one for each end that moved, matching the Adds
                // below so MoveToImmutable succeeds.
                var builder = ImmutableArray.CreateBuilder<ISegment>(1 + ((start != org_start) ? 1 : 0) + ((end != org_end) ? 1 : 0));
                // A moved start gets a lead-in segment at the new start's Y, beginning at the
                // original start's clamped X, so the edge still begins at that point's position.
                if(start != org_start)
                {
                    var prePoint = space.Bounds.ClampPointToBounds(start);
                    var postPoint = space.Bounds.ClampPointToBounds(org_start);
                    builder.Add(new LineSegment(new Point(postPoint.X, prePoint.Y) + offset, prePoint + offset));
                }
                builder.Add(new LineSegment(space.Bounds.ClampPointToBounds(start) + offset, space.Bounds.ClampPointToBounds(end) + offset));
                // A moved end gets a matching lead-out segment to the original end's clamped X.
                if(end != org_end)
                {
                    var prePoint = space.Bounds.ClampPointToBounds(end);
                    var postPoint = space.Bounds.ClampPointToBounds(org_end);
                    builder.Add(new LineSegment(prePoint + offset, new Point(postPoint.X, prePoint.Y) + offset));
                }
                return builder.MoveToImmutable();
            }
        }

        private static LineSegment RenderConnectorSimple(Point current, Point next, Vector offset)
        {
            return new LineSegment(current + offset, next + offset);
        }

        /// <summary>
        /// Points i and i+1 of both series form one band piece; with fewer than two points nothing
        /// is yielded, and prevSeries must be at least as long as currentSeries.
        /// </summary>
        private static IEnumerable<SeriesSegmentData> RenderHardLine(AreaPoint[] currentSeries, AreaPoint[] prevSeries, ICategoricalPlotSpace space, Double originThickness, ChartDirection chartDirection)
        {
            SeriesSegmentDataBuilder segmentBuilder = new();

            // Subtracting the bounds' top-left corner makes the coordinates relative to the
            // bounds, which matches the geometry's width and height.
            var vectorOffset = -(Vector)space.Bounds.Point;
            var origin = chartDirection == ChartDirection.Horizontal ? space.Origo.Y : space.Origo.X;

            for(var currentPointPos = 0; currentPointPos < currentSeries.Length - 1; currentPointPos++)
            {
                var currentPoint = currentSeries[currentPointPos];
                var currentNextPoint = currentSeries[currentPointPos + 1];
                var previousPoint = prevSeries[currentPointPos];
                var previousNextPoint = prevSeries[currentPointPos + 1];

                var (adjustedCurrent, adjustedPrevious) = AdjustForOriginLine(currentPoint.Location, previousPoint.Location, origin, originThickness);
                var (adjustedNext, adjustedNextPrevious) = AdjustForOriginLine(currentNextPoint.Location, previousNextPoint.Location, origin, originThickness);

                // A zero result from OR-ing both clipping flags means neither end is clipped, so
                // one straight segment is enough.
                var top = ((currentPoint.AnyClipping | currentNextPoint.AnyClipping) == 0) ?
                    ImmutableArray.Create<ISegment>(RenderConnectorSimple(adjustedCurrent, adjustedNext, vectorOffset)) :
                    RenderConnectorAdvanced(adjustedCurrent, currentPoint.ValueClipping, currentPoint.PositionClipping, adjustedNext, currentNextPoint.ValueClipping, currentNextPoint.PositionClipping, vectorOffset, space);

                // The bottom edge runs from i+1 back to i, so the top and bottom edges chain into
                // one outline.
                var bottom = ((previousPoint.AnyClipping | previousNextPoint.AnyClipping) == 0) ?
                    ImmutableArray.Create<ISegment>(RenderConnectorSimple(adjustedNextPrevious, adjustedPrevious, vectorOffset)) :
                    RenderConnectorAdvanced(adjustedNextPrevious, previousNextPoint.ValueClipping, previousNextPoint.PositionClipping, adjustedPrevious, previousPoint.ValueClipping, previousPoint.PositionClipping, vectorOffset, space);

                segmentBuilder.Add(top, bottom, currentPoint.NodeKey, currentPoint.Value);

                // A run closes when the style changes or the last pair is reached; point i+1 then
                // gets a closing entry here and also opens the next run, so it appears in both.
                if(!currentPoint.Style.Equals(currentNextPoint.Style) || currentPointPos + 1 == currentSeries.Length - 1)
                {
                    // Both points sit at position i+1: the top edge ends there and the reversed
                    // bottom edge starts there.
                    segmentBuilder.Add(top.Last().EndPoint, bottom.First().StartPoint, currentNextPoint.NodeKey, currentNextPoint.Value);
                    yield return segmentBuilder.Build(currentPoint.Style, space.Bounds);
                    segmentBuilder = new SeriesSegmentDataBuilder();
                }
            }
        }

        private sealed class SeriesSegmentDataBuilder
        {
            private readonly ImmutableArray<AreaSegmentData>.Builder _segmentsBuilder = ImmutableArray.CreateBuilder<AreaSegmentData>();

            public SeriesSegmentDataBuilder()
            {
            }

            private static PathGeometry CreatePathGeometery(ImmutableArray<AreaSegmentData> areaSegments, Rectangle vectorSpace)
            {
                // Tops come first in order; reversing each Bottom and then the whole sequence
                // keeps the segments of each piece in order but visits the pieces from last to
                // first, tracing the base back to the start; Union also drops any segment equal to
                // one already taken.
                var segments = areaSegments.SelectMany(x => x.Top).Union(areaSegments.SelectMany(x => x.Bottom.Reverse()).Reverse()).ToImmutableArray();
                var figure = new Figure(true, true, segments);
                return new PathGeometry(FillRule.Nonzero, ImmutableArray.Create(figure), vectorSpace.Width, vectorSpace.Height);
            }

            public void Add(ImmutableArray<ISegment> top, ImmutableArray<ISegment> bottom, ISyntaxNodePath nodeKey, Double value)
            {
                // The top starts at this point's position, and the bottom runs backward, so its
                // last end lies under that same position.
                var point = top[0].StartPoint;
                var basePoint = bottom[bottom.Length - 1].EndPoint;
                _segmentsBuilder.Add(new AreaSegmentData(point, basePoint, top, bottom, nodeKey, value));
            }

            public void Add(Point point, Point basePoint, ISyntaxNodePath nodeKey, Double value)
            {
                _segmentsBuilder.Add(new AreaSegmentData(point, basePoint, ImmutableArray<ISegment>.Empty, ImmutableArray<ISegment>.Empty, nodeKey, value));
            }

            public SeriesSegmentData Build(AreaPlotElementStyle style, Rectangle vectorSpace)
            {
                // ToImmutable copies the collected entries without clearing the builder, which is
                // why RenderHardLine creates a new builder for each run.
                var segments = _segmentsBuilder.ToImmutable();
                var geometry = CreatePathGeometery(segments, vectorSpace);
                return new SeriesSegmentData(geometry, style, segments);
            }
        }
    }
}
