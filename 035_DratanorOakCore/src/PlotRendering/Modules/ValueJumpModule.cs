/*
 * Places value-jump annotations on a plot arrange map and draws their lines. A value jump is a
 * bracket from a start point out to a plateau, along the plateau, and back to an end point, with
 * an arrowhead at the end. Each Arrange method first moves the start, end and plateau by collision
 * offsets (Adjust*Parameters, Find*Foothold). It then adds labels, auxiliary root regions and a
 * line element to the immutable map and returns the new map. Colliding jumps can be merged into
 * one combined element with a shared plateau. RenderValueJumpLine turns segments into line
 * artifacts, with the arrowhead on the last segment.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class ValueJumpModule
{
    /// <summary>
    /// Padding used to inflate collision regions and as the minimum half-width of combined
    /// auxiliary roots.
    /// </summary>
    public const double c_margin = 4;
    /// <summary>
    /// Lower bound for the arrow head length, so thin lines still reserve a leg region at least
    /// this long.
    /// </summary>
    public const double c_minLegSize = 5;
    /// <summary>
    /// Thickness of the band reserved around the plateau; the code centres it by subtracting 8,
    /// half of this value.
    /// </summary>
    public const double c_plateauHeight = 16;

    /// <summary>
    /// Single jump: resolve footholds and plateau first, then add the label, roots and line at
    /// those adjusted positions.
    /// </summary>
    public static IPlotArrangeMap ArrangeHorizontal(IPlotArrangeMap arrangeMap, ValueJumpArrangeData data)
    {
        data = AdjustHorizontalParameters(arrangeMap, data);
        arrangeMap = LayoutHorizontalMapElements(arrangeMap, data);
        return arrangeMap;
    }

    /// <summary>
    /// Arranges several jumps. They are either laid out one by one or merged into one element that
    /// shares a plateau.
    /// </summary>
    public static IPlotArrangeMap ArrangeHorizontal(
        IPlotArrangeMap arrangeMap,
        IEnumerable<ValueJumpArrangeData> data,
        bool combineCollidingValueJumps
    )
    {
        // Without combining, each jump is arranged in turn on the map returned by the previous
        // one, so later jumps see the earlier ones as obstacles.
        if (combineCollidingValueJumps is false)
        {
            return data.Aggregate(arrangeMap, (map, m) => map = ArrangeHorizontal(map, m));
        }

        // Nothing to combine; the map comes back unchanged.
        if (data.Any() is false)
        {
            return arrangeMap;
        }

        // Every jump is adjusted against the same incoming map, not against each other, and
        // memoized so the adjustment runs only once per jump.
        data = data.Select(x => AdjustHorizontalParameters(arrangeMap, x)).Memoize();

        // The shared plateau is the smallest adjusted plateau Y. For example, plateaus 75 and 60
        // give 60.
        var plateau = data.Select(x => x.Plateau).Min();
        // Starts sharing an X collapse to the one with the smallest Y, so jumps from the same X
        // get a single leg.
        var legStartPoints = data.Select(x => x.Start)
            .GroupBy(x => x.X)
            .Select(x =>
                x.MinByFast(a => a.Y)
                    .First()
            )
            .Memoize();
        // Only one end leg is drawn: the end point with the smallest Y among all jumps.
        var legEndPoint = data.Select(x => x.End)
            .MinByFast(x => x.Y)
            .First();
        var legPoints = legStartPoints
            .Append(legEndPoint);

        // Labels are added before the combined element, each centred between its own start and the
        // next leg point in its direction.
        var labels = data.Where(x => x.Auxiliary.Label is not null)
            .Select(x => CreateCombinedValueJumpLabel(x, legPoints, plateau))
            .ExceptNulls();
        arrangeMap = arrangeMap.AddRange(labels);

        // The plateau runs from the leftmost to the rightmost leg X. For example, legs at X 10, 30
        // and 50 give a root from (10, plateau) to (50, plateau).
        var rootStart = legPoints
            .MinByFast(x => x.X)
            .First()
            .Pipe(firstPoint => new Point(firstPoint.X, plateau));
        var rootEnd = legPoints
            .MaxByFast(x => x.X)
            .First()
            .Pipe(lastPoint => new Point(lastPoint.X, plateau));
        // One vertical segment per leg, from the plateau down to the leg point.
        var segments = legPoints
            .Select(point => new LineSegment(new Point(point.X, plateau), point))
            .ToFunctionalList();

        var originalData = data.First();
        var collisionRegion = Rectangle.From([rootStart, rootEnd, new(rootStart.X, plateau)]);
        var element = CombinedValueJumpMapElement.Create(
            data.ToImmutableArray(),
            collisionRegion,
            rootStart,
            rootEnd,
            plateau,
            Orientation.Horizontal,
            Orientation.Vertical,
            segments
        );

        // Half the line thickness, but never less than c_margin. For example, thickness 6 gives
        // max(3, 4) = 4.
        var rootThickness = Math.Max(element.LineThickness / 2, c_margin);
        // Each leg reserves a strip 2·rootThickness wide from its point up to the plateau. All
        // strips carry the first jump's auxiliary.
        var auxiliaryRoots = legPoints.Select(x =>
            {
                var region = Rectangle.From([
                    x + Vector.Right * rootThickness,
                    new Point(x.X - rootThickness, plateau)
                ]);
                return new AuxiliaryRootMapElement(region, originalData.Auxiliary);
            }
        );

        // The element is added before the roots; the roots are enumerated lazily during AddRange.
        return arrangeMap.Add(element).AddRange(auxiliaryRoots);
    }

    /// <summary>
    /// Vertical mirror of the combined horizontal arrangement: the axes are swapped, plateaus
    /// extend toward larger X, and legs are grouped by Y.
    /// </summary>
    public static IPlotArrangeMap ArrangeVertical(IPlotArrangeMap arrangeMap, IEnumerable<ValueJumpArrangeData> data,
        bool combineCollidingValueJumps)
    {
        if (combineCollidingValueJumps is false)
        {
            return data.Aggregate(arrangeMap, (map, m) => map = ArrangeVertical(map, m));
        }

        if (data.Any() is false)
        {
            return arrangeMap;
        }

        // As in the horizontal case, every jump is adjusted against the incoming map, and the
        // result is memoized.
        data = data.Select(x => AdjustVerticalParameters(arrangeMap, x)).Memoize();

        // The shared plateau is the largest X. For example, plateaus 120 and 140 give 140.
        var plateau = data.Select(x => x.Plateau).Max();
        var legStartPoints = data.Select(x => x.Start)
            .GroupBy(x => x.Y)
            .Select(x =>
                x.MinByFast(a => a.X)
                    .First()
            )
            .Memoize();
        var legEndPoint = data.Select(x => x.End)
            .MinByFast(x => x.X)
            .First();
        var legPoints = legStartPoints
            .Append(legEndPoint);

        var labels = data.Where(x => x.Auxiliary.Label is not null)
            .Select(x => CreateCombinedValueJumpLabel(x, legPoints, plateau))
            .ExceptNulls();
        arrangeMap = arrangeMap.AddRange(labels);

        // The root runs between the smallest and largest leg Y at the plateau X.
        var rootStart = legPoints
            .MinByFast(x => x.Y)
            .First()
            .Pipe(firstPoint => new Point(plateau, firstPoint.Y));
        var rootEnd = legPoints
            .MaxByFast(x => x.Y)
            .First()
            .Pipe(lastPoint => new Point(plateau, lastPoint.Y));
        var segments = legPoints
            .Select(point => new LineSegment(new Point(plateau, point.Y), point))
            .ToFunctionalList();


        var originalData = data.First();
        var collisionRegion = Rectangle.From([rootStart, rootEnd, new(plateau, rootStart.Y)]);
        var element = CombinedValueJumpMapElement.Create(
            data.ToImmutableArray(),
            collisionRegion,
            rootStart,
            rootEnd,
            plateau,
            Orientation.Vertical,
            Orientation.Horizontal,
            segments
        );

        var rootThickness = Math.Max(element.LineThickness / 2, c_margin);
        // Each root strip extends rootThickness on either side of the leg's Y and spans from the
        // leg point to the plateau X.
        var auxiliaryRoots = legPoints.Select(x =>
            {
                var region = Rectangle.From([
                    x + Vector.Down * rootThickness,
                    new Point(plateau, x.Y - rootThickness)
                ]);
                return new AuxiliaryRootMapElement(region, originalData.Auxiliary);
            }
        );

        return arrangeMap.Add(element).AddRange(auxiliaryRoots);
    }

    /// <summary>
    /// Single vertical jump: adjust first, then lay out the label, roots and line.
    /// </summary>
    public static IPlotArrangeMap ArrangeVertical(IPlotArrangeMap arrangeMap, ValueJumpArrangeData data)
    {
        data = AdjustVerticalParameters(arrangeMap, data);
        arrangeMap = LayoutVerticalMapElements(arrangeMap, data);
        return arrangeMap;
    }

    /// <summary>
    /// Builds the two legs of a single jump: start to plateau start, and plateau end to end. The
    /// plateau itself is drawn separately by RenderValueJumpLine.
    /// </summary>
    public static FunctionalList<LineSegment> CreateSegments(IValueJumpLineMapElement element)
    {
        var segment1 = new LineSegment(element.Start, element.PlateauStart);
        var segment2 = new LineSegment(element.PlateauEnd, element.End);

        return FunctionalList.Create(segment1, segment2);
    }

    /// <summary>
    /// Decides which map elements count as obstacles when offsetting. Auxiliary roots count only on
    /// request, labels only when they are not axis labels, and the listed axis, grid, plot and
    /// value-jump line types never count; all other elements collide.
    /// </summary>
    public static bool OffsetFilter(ICollidablePlotElement element, bool collideWithAuxiliaryRoots = false)
    {
        return element switch
        {
            AuxiliaryRootMapElement => collideWithAuxiliaryRoots,
            LabelMapElement { } labelMapElement => labelMapElement.IsAxisLabel() is false,
            IAxisMapElement => false,
            IAxisLineMapElement => false,
            ClusteredValueJumpLineMapElement => false,
            StackedValueJumpLineMapElement => false,
            OrigoLineMapElement => false,
            AxisBreakMapElement => false,
            AreaPlotMapElement => false,
            LinePlotMapElement => false,
            GridlineMapElement => false,
            _ => true
        };
    }

    /// <summary>
    /// Converts segments into artifacts shifted by offset, in this order: first segment, middle
    /// segments, plateau line, then the last segment with an arrowhead. With the two segments from
    /// CreateSegments there are no middle segments. With a single segment, that segment is emitted
    /// both as the first line and as the arrow line.
    /// </summary>
    public static IEnumerable<IRenderArtifact> RenderValueJumpLine(
        FunctionalList<LineSegment> segments,
        Point start,
        Point end,
        Vector offset,
        double plateau,
        double lineThickness,
        Color lineColor,
        int zOrder,
        Orientation orientation
    )
    {
        var materializedSegments = segments.Memoize();
        // The plateau line spans from start to end, projected onto the plateau coordinate for the
        // orientation.
        var startPlateauPoint = GetPlateauArtifactPoint(start, plateau, orientation);
        var endPlateauPoint = GetPlateauArtifactPoint(end, plateau, orientation);

        IEnumerable<IRenderArtifact> result = [];

        // Empty input yields no artifacts at all, not even a plateau line.
        var firstSegment = segments.Length > 0 ? segments[0] : null;
        if (firstSegment is null)
        {
            return [];
        }

        // A square cap at the start and a flat cap where the segment meets the plateau.
        var firstLine = new LineArtifact(
            firstSegment.StartPoint + offset,
            firstSegment.EndPoint + offset,
            zOrder,
            Dratanor.Elements.Primitives.Line.Solid,
            lineThickness,
            lineColor,
            LineCap.Square,
            LineCap.Flat
        );

        // Interior segments get flat caps at both ends, so joins do not overshoot. Three segments
        // give exactly one middle artifact.
        result = materializedSegments.Skip(1).SkipLast(1)
            .Select(x => new LineArtifact(
                    x.StartPoint + offset,
                    x.EndPoint + offset,
                    zOrder,
                    Dratanor.Elements.Primitives.Line.Solid,
                    lineThickness,
                    lineColor,
                    LineCap.Flat,
                    LineCap.Flat
                )
            );

        // Square caps on both ends, so the plateau overlaps the legs' flat ends at the corners.
        var plateauLine = new LineArtifact(
            startPlateauPoint + offset,
            endPlateauPoint + offset,
            zOrder,
            Dratanor.Elements.Primitives.Line.Solid,
            lineThickness,
            lineColor,
            LineCap.Square,
            LineCap.Square
        );
        // The first line is prepended so it precedes the middle segments in draw order.
        result = result.Prepend(firstLine).Append(plateauLine);

        var lastSegment = materializedSegments.LastOrDefault();
        if (lastSegment is null)
        {
            return [];
        }
        // The last segment ends in an arrowhead with no cap at its start.
        var endLines = ArrowModule.RenderLineWithArrowHeads(
            lastSegment.StartPoint + offset,
            lastSegment.EndPoint + offset,
            Dratanor.Elements.Primitives.Line.Solid,
            lineThickness,
            CapStyle.None,
            CapStyle.ArrowLinesUpWithSquareCap,
            zOrder,
            lineColor
        );
        result = result.Concat(endLines);

        return result;
    }

    /// <summary>
    /// Moves the start and end up to free footholds, then places the plateau at least one head
    /// length beyond both and pushes it along Vector.Up until the legs and bands clear other
    /// elements.
    /// </summary>
    private static ValueJumpArrangeData AdjustHorizontalParameters(IPlotArrangeMap arrangeMap,
        ValueJumpArrangeData data)
    {
        // The head size is the arrow head length for the line thickness, floored at c_minLegSize.
        var headSize = Math.Max(c_minLegSize, ArrowModule.CalculateArrowHeadLength(data.Auxiliary.LineThickness));
        var startFoothold = FindHorizontalFoothold(arrangeMap, data.Start, headSize, headSize);
        var endFoothold = FindHorizontalFoothold(arrangeMap, data.End, headSize, headSize);

        var plateau = data.Plateau;
        // The plateau is clamped to no more than the smaller foothold Y minus headSize. For
        // example, footholds at Y 100 and 80, headSize 5 and plateau 90 give min(75, 90) = 75.
        plateau = Math.Min(Math.Min(startFoothold.Y, endFoothold.Y) - headSize, plateau);
        var (minX, maxX) = Dratanor.Library.MathUtility.MinMax(startFoothold.X, endFoothold.X);
        // A band c_plateauHeight tall centred on the plateau, spanning the footholds' X range. In
        // the example above, footholds at X 10 and 50 give X 10 to 50 and Y 67 to 83.
        var basePlateau = new Rectangle(minX, plateau - 8, maxX - minX, c_plateauHeight);
        var ignoreRegions = new[] { basePlateau };
        // With a label, the label's box, centred on the plateau midpoint and grown by c_margin
        // vertically, must also be kept clear.
        if (data.Auxiliary.Label is not null)
        {
            var labelSize = data.Auxiliary.Label.Size;
            var labelPlateau = Rectangle.CenteredOn(
                    new Point((startFoothold.X + endFoothold.X) / 2, plateau),
                    labelSize
                )
                .Inflate(new Size(0, c_margin));
            ignoreRegions = [basePlateau, labelPlateau];
        }

        // Each leg is a strip headSize wide from its foothold to the plateau. Both legs are added
        // to a temporary map only, for the offset query.
        var line1 = new RectangleMapElement(Rectangle.From(
            [
                startFoothold - new Vector(headSize / 2, 0),
                new Point(startFoothold.X, plateau) + new Vector(headSize / 2, 0)
            ]
        ));
        var line2 = new RectangleMapElement(Rectangle.From(
            [
                endFoothold - new Vector(headSize / 2, 0),
                new Point(endFoothold.X, plateau) + new Vector(headSize / 2, 0)
            ]
        ));
        // These regions are offset along Vector.Up against the map with the legs added. Only the Y
        // of the offset is applied to the plateau; the footholds stay where they are.
        var offset = arrangeMap.Add(line1).Add(line2).OffsetToAvoidCollisions(
            Vector.Up,
            x => OffsetFilter(x),
            ignoreRegions
        );
        plateau += offset.Y;

        return data with
        {
            Start = startFoothold, End = endFoothold, Plateau = plateau
        };
    }

    /// <summary>
    /// Vertical counterpart: footholds are pushed along Vector.Right, and the plateau sits at least
    /// one head length to the right of both.
    /// </summary>
    private static ValueJumpArrangeData AdjustVerticalParameters(IPlotArrangeMap arrangeMap,
        ValueJumpArrangeData data)
    {
        var headSize = Math.Max(ArrowModule.CalculateArrowHeadLength(data.Auxiliary.LineThickness), c_minLegSize);
        var startFoothold = FindVerticalFoothold(arrangeMap, data.Start, headSize, headSize);
        var endFoothold = FindVerticalFoothold(arrangeMap, data.End, headSize, headSize);

        var plateau = data.Plateau;
        var lineHeadLength = Math.Max(c_minLegSize, ArrowModule.CalculateArrowHeadLength(data.Auxiliary.LineThickness));
        // For example, footholds at X 30 and 45, head length 5 and plateau 40 give max(50, 40) =
        // 50.
        plateau = Math.Max(Math.Max(startFoothold.X, endFoothold.X) + lineHeadLength, plateau);
        var (minY, maxY) = Dratanor.Library.MathUtility.MinMax(startFoothold.Y, endFoothold.Y);
        // A band c_plateauHeight wide centred on the plateau X, spanning the footholds' Y range.
        var basePlateau = new Rectangle(plateau - 8, minY, c_plateauHeight, maxY - minY);
        var ignoreRegions = new[] { basePlateau };
        if (data.Auxiliary.Label is not null)
        {
            var labelSize = data.Auxiliary.Label.Size;
            var labelPlateau = Rectangle.CenteredOn(
                    new Point(plateau, (startFoothold.Y + endFoothold.Y) / 2),
                    labelSize
                )
                .Inflate(new Size(c_margin, 0));
            ignoreRegions = [basePlateau, labelPlateau];
        }

        // Unlike the horizontal legs, these are only head-length squares extending rightward from
        // each foothold, centred on its Y.
        var line1 = new RectangleMapElement(
            new Rectangle(startFoothold.X, startFoothold.Y - (lineHeadLength / 2), lineHeadLength, lineHeadLength)
        );
        var line2 = new RectangleMapElement(
            new Rectangle(endFoothold.X, endFoothold.Y - (lineHeadLength / 2), lineHeadLength, lineHeadLength)
        );
        // Only the X of the offset is applied to the plateau.
        var offset = arrangeMap.Add(line1).Add(line2).OffsetToAvoidCollisions(
            Vector.Right,
            x => OffsetFilter(x),
            ignoreRegions
        );
        plateau += offset.X;

        return data with
        {
            Plateau = plateau, Start = startFoothold, End = endFoothold
        };
    }

    /// <summary>
    /// Finds the nearest point strictly ahead of Start along the jump's direction. Points with a
    /// near-zero projected distance are skipped, and data.End is returned if no candidate remains.
    /// </summary>
    private static Point CalculateFirstPointInDirectionFromPoint(
        ValueJumpArrangeData data, IEnumerable<Point> points
    )
    {
        var direction = data.Direction;
        var startPoint = data.Start;

        // The dot product keeps only points on the forward side. The squared, direction-weighted
        // distance from Start then ranks them.
        return points
            .Where(point => Vector.Dot(point - startPoint, direction) > 0)
            .Select(point => (Point: point, ProjectionSquared: (direction * (Vector)point - direction * (Vector)startPoint).LengthSquared()))
            .Where(x => x.ProjectionSquared.IsCloseTo(0) is false)
            .MinByFast(x => x.ProjectionSquared)
            .Select(x => x.Point)
            .DefaultIfEmpty(data.End)
            .First();
    }

    /// <summary>
    /// Returns null when the jump has no label; the combined arrange methods drop these nulls.
    /// </summary>
    private static LabelMapElement? CreateCombinedValueJumpLabel(
        ValueJumpArrangeData data, IEnumerable<Point> points, double plateau
    )
    {
        if (data.Auxiliary.Label is null)
        {
            return null;
        }

        var endPoint = CalculateFirstPointInDirectionFromPoint(data, points);

        Point labelPosition;
        // A zero Y direction means a horizontal jump. The label then centres on the X midpoint at
        // the plateau Y; otherwise it centres on the Y midpoint at the plateau X.
        if (data.Direction.Y == 0)
        {
            labelPosition = new((data.Start.X + endPoint.X) / 2, plateau);
        }
        else
        {
            labelPosition = new(plateau, (data.Start.Y + endPoint.Y) / 2);
        }

        return LabelMapElement.Create(data.Auxiliary.Label, labelPosition);
    }

    /// <summary>
    /// Line jumps reuse the clustered element. An unknown auxiliary type gives null, and the caller
    /// then adds no line.
    /// </summary>
    private static IRenderableMapElement? CreateLineMapElement(
        ValueJumpArrangeData data, Rectangle bounds, Orientation orientation
    )
    {
        return data.Auxiliary switch
        {
            StackedValueJumpAuxiliary => StackedValueJumpLineMapElement.Create(data, bounds, orientation),
            ClusteredValueJumpAuxiliary => ClusteredValueJumpLineMapElement.Create(data, bounds, orientation),
            LineValueJumpAuxiliary => ClusteredValueJumpLineMapElement.Create(data, bounds, orientation),
            _ => null
        };
    }

    /// <summary>
    /// Finds where a leg can start above position. A box width×height resting on position is offset
    /// along Vector.Up until it no longer collides, and position moves by that offset.
    /// </summary>
    private static Point FindHorizontalFoothold(
        IPlotArrangeMap map, Point position, double width, double height
    )
    {
        // The box spans from position.Y − height to position.Y, centred on X, and is grown by
        // c_margin on the Y axis.
        var checkRegion = new Rectangle(position.X - (width / 2), position.Y - height, width, height).Inflate(
            new Size(0, c_margin)
        );
        // Auxiliary roots of other jumps count as obstacles here, so footholds avoid legs that are
        // already placed.
        var footholdOffset = map.OffsetToAvoidCollisions(
            Vector.Up,
            x => OffsetFilter(x, true),
            [checkRegion]
        );

        return position + footholdOffset;
    }

    /// <summary>
    /// Rightward counterpart: the box starts at position.X, is centred on Y, and is grown by
    /// c_margin on the X axis. It uses the default filter, so auxiliary roots do not block it.
    /// </summary>
    private static Point FindVerticalFoothold(IPlotArrangeMap map, Point position, double width, double height)
    {
        var checkRegion = new Rectangle(position.X, position.Y - (height / 2), width, height).Inflate(new Size(c_margin, 0));
        var footholdOffset = map.OffsetToAvoidCollisions(
            Vector.Right,
            x => OffsetFilter(x),
            [checkRegion]
        );

        return position + footholdOffset;
    }

    /// <summary>
    /// Any orientation other than Horizontal is treated as vertical.
    /// </summary>
    private static Point GetPlateauArtifactPoint(Point point, double plateau, Orientation orientation)
    {
        return orientation switch
        {
            Orientation.Horizontal => new Point(point.X, plateau),
            _ => new Point(plateau, point.Y)
        };
    }

    /// <summary>
    /// Adds the label centred on the plateau, a root region for each leg, and the line element. It
    /// expects data already adjusted.
    /// </summary>
    private static IPlotArrangeMap LayoutHorizontalMapElements(IPlotArrangeMap arrangeMap, ValueJumpArrangeData data)
    {
        var arrowSize = ArrowModule.CalculateArrowHeadLength(data.Auxiliary.LineThickness);

        var labelCenter = new Point((data.Start.X + data.End.X) / 2, data.Plateau);
        // Label
        if (data.Auxiliary.Label is not null)
        {
            var labelSize = data.Auxiliary.Label.Size;
            var labelBounds = Rectangle.CenteredOn(labelCenter, labelSize);
            var labelElement = LabelMapElement.Create(data.Auxiliary.Label, labelBounds);

            arrangeMap = arrangeMap.Add(labelElement);
        }

        // Root lines
        // Start
        var startDirection = Dratanor.Library.MathUtility.DirSign(data.End.X - data.Start.X) * Vector.Right;
        // startDirection points from start toward end along X. Each root spans from the plateau
        // down to its leg point, pulled arrowSize inward. For example, Start (10,100), End
        // (50,80), plateau 75 and arrowSize 6 give roots covering (10,75)–(16,100) and
        // (44,75)–(50,80).
        var rootStartPlateau = new Point(data.Start.X, data.Plateau);
        var rootStartLegEnd = new Point(data.Start.X, data.Start.Y) + (startDirection * arrowSize);
        var rootStart = new AuxiliaryRootMapElement(
            Rectangle.From([rootStartPlateau, rootStartLegEnd]),
            data.Auxiliary
        );

        arrangeMap = arrangeMap.Add(rootStart);

        // End
        var rootEndPlateau = new Point(data.End.X, data.Plateau);
        // Subtracting startDirection moves the end root inward, toward the start.
        var rootEndLegEnd = new Point(data.End.X, data.End.Y) - (startDirection * arrowSize);
        var rootEnd = new AuxiliaryRootMapElement(Rectangle.From([rootEndPlateau, rootEndLegEnd]), data.Auxiliary);

        arrangeMap = arrangeMap.Add(rootEnd);

        // Line
        var lineBounds = Rectangle.From(
        [
            data.Start,
            data.End,
            new Point(data.Start.X, data.Plateau)
        ]);
        // The bounds cover the start, the end and the start's plateau corner.
        var lineElement = CreateLineMapElement(data, lineBounds, Orientation.Horizontal);
        if (lineElement is not null)
        {
            arrangeMap = arrangeMap.Add(lineElement);
        }

        return arrangeMap;
    }

    /// <summary>
    /// Lays out each jump in sequence, each on the map returned by the previous one.
    /// </summary>
    private static IPlotArrangeMap LayoutVerticalMapElements(
        IPlotArrangeMap arrangeMap, IEnumerable<ValueJumpArrangeData> data
    )
    {
        return data.Aggregate(
            arrangeMap,
            (map, a) => map = LayoutVerticalMapElements(map, a)
        );
    }

    /// <summary>
    /// Vertical counterpart of the horizontal layout: the label is centred on the Y midpoint at the
    /// plateau X.
    /// </summary>
    private static IPlotArrangeMap LayoutVerticalMapElements(IPlotArrangeMap arrangeMap, ValueJumpArrangeData data)
    {
        var arrowSize = ArrowModule.CalculateArrowHeadLength(data.Auxiliary.LineThickness);

        var labelCenter = new Point(data.Plateau, (data.Start.Y + data.End.Y) / 2);
        var value = data.Auxiliary;
        if (value.Label is not null)
        {
            var labelSize = value.Label.Size;
            var labelBounds = Rectangle.CenteredOn(labelCenter, labelSize);
            var labelElement = LabelMapElement.Create(value.Label, labelBounds);

            arrangeMap = arrangeMap.Add(labelElement);
        }

        // Root lines
        // Start
        var startDirection = Dratanor.Library.MathUtility.DirSign(data.End.Y - data.Start.Y) * Vector.Down;
        // startDirection is ±Vector.Down, following the sign of End.Y − Start.Y. The roots span
        // from the plateau X to each leg point, shifted arrowSize inward along Y.
        var rootStartPlateau = new Point(data.Plateau, data.Start.Y);
        var rootStartLegEnd = new Point(data.Start.X, data.Start.Y) + (startDirection * arrowSize);
        var rootStart = new AuxiliaryRootMapElement(Rectangle.From([rootStartPlateau, rootStartLegEnd]), value);

        arrangeMap = arrangeMap.Add(rootStart);

        // End
        var rootEndPlateau = new Point(data.Plateau, data.End.Y);
        var rootEndLegEnd = new Point(data.End.X, data.End.Y) - (startDirection * arrowSize);
        var rootEnd = new AuxiliaryRootMapElement(Rectangle.From([rootEndPlateau, rootEndLegEnd]), value);

        arrangeMap = arrangeMap.Add(rootEnd);

        // Line
        var lineBounds = Rectangle.From(
        [
            data.Start,
            data.End,
            new Point(data.Plateau, data.Start.Y)
        ]);
        var lineElement = CreateLineMapElement(data, lineBounds, Orientation.Vertical);
        if (lineElement is not null)
        {
            arrangeMap = arrangeMap.Add(lineElement);
        }

        return arrangeMap;
    }
}
