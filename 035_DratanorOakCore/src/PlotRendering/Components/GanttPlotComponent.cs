/*
 * Lays out and draws a Gantt chart inside a table's primary column, in a measure pass, an arrange
 * pass and a render pass. Measure works out the date-axis header height, a minimum process size
 * for each indentation, the height of each line once overlapping items are stacked, and the height
 * of an optional global row. Arrange turns each line's points, bars, milestones and brackets into
 * map elements, level by level. It also adds milestone lines, bracket shades and the global row,
 * merges in the date axis, and then nudges and line-breaks the labels. Render draws the date axis
 * and renders the arranged map clipped to the primary column.
 */
using Dratanor.Data.Localization;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Plots;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Point = Dratanor.Library.Geometry.Point;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public class GanttPlotComponent : IPlotVectorComponent<GanttPlotRenderingPackage, GanttPlotVectorRenderingPackage>
{
    /// <summary>
    /// Gap above global markers and brackets, as a fraction of their size. For a size of 12 the gap
    /// is 9, and global milestone lines reach that far below the content area so that they meet the
    /// marker row.
    /// </summary>
    private const double c_globalMilestoneMarginFactor = .75;
    /// <summary>
    /// Vertical shift between stacked levels, as a fraction of the process size. Measure uses it to
    /// add 20% of the process height for each extra stack level.
    /// </summary>
    private const double c_processStackingFactor = 0.2;

    /// <summary>
    /// Row 0 of the primary column holds the date axis. The table's last row, when any global
    /// milestones or brackets exist, holds the global row. Everything in between is the content
    /// area. Padding from an earlier arrange result, when one is supplied, is added on top of the
    /// padding found in this pass.
    /// </summary>
    public static GanttArrangeData Arrange(GanttPlotArrangePackage plotData, GanttPlotVectorRenderingPackage vectorData)
    {
        var dateAxis = plotData.DateAxis;
        var processSize = plotData.ProcessSize;
        var plotArrangeData = plotData.PlotArrangeData;
        var vector = vectorData.PlotVector;
        var info = plotData.Info;
        var tableBounds = plotData.TableBounds;


        var primaryColumnIndex = vector.PrimaryIndex;
        var primaryColumnLeft = info.GetColumnLeft(primaryColumnIndex);
        var primaryColumnWidth = info.GetColumnRight(primaryColumnIndex) - primaryColumnLeft;
        var globalMarkersTop = info.GetRowTop(0);
        var globalMarkersBottom = info.GetRowBottom(0);

        var titleMarkerTop = info.GetRowBottom(info.RowCount - 1);
        var axisBounds = new Rectangle(tableBounds.Left + primaryColumnLeft,
            tableBounds.Top + globalMarkersTop,
            primaryColumnWidth,
            globalMarkersBottom - globalMarkersTop);
        var ganttPlot = plotData.Plot;

        // The global row takes the last row's full height, but only when there is something to
        // show in it. Otherwise the content area runs down to the last row's bottom.
        var globalRowHeight = (!ganttPlot.GlobalMilestones.IsEmpty || !ganttPlot.GlobalBrackets.IsEmpty) ?
            info.GetRowHeight(info.RowCount - 1) :
            0d;

        var contentBounds = new Rectangle(tableBounds.Left + primaryColumnLeft,
            tableBounds.Top + globalMarkersBottom,
            primaryColumnWidth,
            titleMarkerTop - globalMarkersBottom - globalRowHeight);

        var globalBounds = new Rectangle(tableBounds.Left + primaryColumnLeft,
            contentBounds.Bottom,
            primaryColumnWidth,
            globalRowHeight);

        var (arrangeMap, lineArrange, finalProcessSizeMap) = ArrangeVectorLines(dateAxis,
            processSize,
            plotArrangeData,
            vector,
            info,
            tableBounds,
            axisBounds,
            contentBounds);

        if (plotArrangeData is not null)
        {
            // Zip stops at the shorter sequence, so lines without a matching earlier entry are
            // dropped from the result.
            lineArrange = [.. lineArrange.Zip(plotArrangeData.Lines, (a, b) => a with
            {
                PaddingAbove = a.PaddingAbove + b.PaddingAbove,
                PaddingBelow = a.PaddingBelow + b.PaddingBelow
            })];
        }

        // Milestone lines for per-line milestones run from the top to the bottom of the content
        // area. They are added after all lines are arranged, so they play no part in line padding
        // collisions.
        arrangeMap = ArrangeMilestoneLines(dateAxis,
            contentBounds.Left,
            contentBounds.Top,
            _ => contentBounds.Bottom,
            arrangeMap,
            vector.Lines.SelectMany(static x => x.Milestones));

        arrangeMap = ArrangeBracketShades(dateAxis,
            contentBounds.Left,
            contentBounds.Top,
            contentBounds.Bottom,
            ganttPlot.GlobalBrackets,
            arrangeMap);

        (arrangeMap, var rowHeight) = ArrangeGlobalRow(dateAxis,
            contentBounds,
            globalBounds,
            ganttPlot,
            arrangeMap);

        // The axis arrange covers the full table width and the axis plus content height, which
        // leaves out the global row.
        var dateAxisVerticalArrange = GanttDateAxisComponent.Arrange(new Rectangle(
                tableBounds.Left,
                tableBounds.Top,
                tableBounds.Width,
                contentBounds.Height + axisBounds.Height),
            axisBounds,
            dateAxis,
            plotData.Plot);


        // Label nudging runs on the merged map, so it sees the date-axis elements as well. Line
        // breaking runs on the result of the nudging.
        var arrange = arrangeMap.Merge(dateAxisVerticalArrange);

        arrange = new NudgeOverlappingLabelsProcessor(10, (ganttPlot.DominantFontSize * (1 / 6d))).Process(arrange);
        arrange = new LineBreakMapProcessor().Process(arrange);
        return new GanttArrangeData(dateAxis,
            finalProcessSizeMap,
            lineArrange,
            rowHeight,
            primaryColumnLeft,
            primaryColumnWidth,
            arrange,
            vector);

    }

    /// <summary>
    /// Each line's height is its indentation's process size, plus 20% of that size for every stack
    /// level beyond the first, plus the top and bottom margins. For example, size 10 with 3 stacks
    /// gives 10 + 10*0.2*2 = 14 before margins. A line with no points still counts as one level.
    /// </summary>
    public static GanttMeasureData Measure(GanttPlot plot, GanttVector vector, Size availableSize)
    {
        var headerHeight = GanttDateAxisComponent.MeasureHeight(plot, vector, availableSize);

        var processSize = MeasureMinProcessSize(vector);

        var globalRowHeight = MeasureGlobalRowHeight(plot);


        // processSize has an entry for every indentation that occurs in vector.Lines, because
        // MeasureMinProcessSize groups the same lines. The indexer therefore finds each line's
        // key.
        var rowArrangeData = vector.Lines.Select(x => (line: x, height: processSize[x.Indentation], stacks: StacksForLine(x, plot.DateAxis.WeekendBreak, plot.DateAxis.Map)))
            .Select(x => x.height + (x.height * c_processStackingFactor * (Math.Max(x.stacks.Length, 1) - 1)) + x.line.Margin.Top + x.line.Margin.Bottom);

        var lines = vector.Lines.Zip(rowArrangeData, (a, b) => new GanttLineMeasureData(a.Indentation, b, a.Margin))
            .ToImmutableArray();

        return new GanttMeasureData(headerHeight, processSize, globalRowHeight, lines);
    }

    /// <summary>
    /// Bars use a fixed size of 7 here instead of the measured process size. Levels are centred on
    /// the line: with 3 levels the shift is -1.4, 0 and +1.4. ArrangeBar returns the size
    /// unchanged, so the reported size stays 7, and ArrangeLine discards it anyway.
    /// </summary>
    private static (IPlotArrangeMap, double processSize) ArrangeActivityLevelBars(BarLevel level, int levels, IDateAxis axis, Rectangle lineBounds, IPlotArrangeMap arrangeMap)
    {
        var processSize = 7;

        // Half of the total spread of all levels. Subtracting it centres the stack on the line's
        // middle.
        var totalHeight = ((levels - 1) * processSize * c_processStackingFactor) / 2;
        var offset = level.Level * processSize * c_processStackingFactor;

        var levelBounds = lineBounds.Offset(0, -totalHeight + offset);
        // Bars entirely outside the axis range are skipped. An empty level returns the seed map
        // unchanged.
        return level.Bars
            .Where(x => IsBarInsideBounds(axis, x))
            .Aggregate((arrangeMap, (double)processSize), (a, x) =>
            {
            var (b, processHeight) = ArrangeBar(axis, x, levelBounds, processSize, a.Item1);

                processHeight = Math.Max(processHeight, a.Item2);
                return (b, processHeight);
            });
    }
    /// <summary>
    /// Stacks the points of one level in the same way as bars. The running maximum lets a label
    /// that is taller than processSize grow the size reported for the line.
    /// </summary>
    private static (IPlotArrangeMap, double processSize) ArrangeActivityLevelPoints(ProcessLevel level, int levels, IDateAxis axis, Rectangle lineBounds, double processSize, IPlotArrangeMap arrangeMap)
    {
        var totalHeight = ((levels - 1) * processSize * c_processStackingFactor) / 2;
        var offset = level.Level * processSize * c_processStackingFactor;

        var levelBounds = lineBounds.Offset(0, -totalHeight + offset);
        return level.Points
            .Where(x => IsProcessInsideBounds(axis, x))
            .Aggregate((arrangeMap, processSize), (a, x) =>
            {
            var (b, processHeight) = ArrangePoint(axis, x, levelBounds, processSize, a.Item1);

                processHeight = Math.Max(processHeight, a.Item2);
                return (b, processHeight);
            });
    }

    /// <summary>
    /// The bar shape uses the unclipped axis positions, so it may extend past the visible range.
    /// The label is anchored on the clipped bounds so that it stays over the visible part.
    /// </summary>
    private static (IPlotArrangeMap, double) ArrangeBar(IDateAxis axis,
        GanttVectorBar bar,
        Rectangle lineBounds,
        double processSize,
        IPlotArrangeMap arrangeMap)
    {
        var startPosition = axis.GetPosition(bar.Start);
        var endPosition = axis.GetPosition(bar.End);

        var (clippedStartPosition, _) = axis.GetClippedPosition(bar.Start);
        var (clippedEndPosition, _) = axis.GetClippedPosition(bar.End);

        var bounds = new Rectangle(lineBounds.Left + startPosition, lineBounds.Top + (lineBounds.Height / 2) - (processSize / 2), endPosition - startPosition, processSize);
        var clippedBounds = new Rectangle(lineBounds.Left + clippedStartPosition, lineBounds.Top + (lineBounds.Height / 2) - (processSize / 2), clippedEndPosition - clippedStartPosition, processSize);

        arrangeMap = arrangeMap.Add(new GanttBarMapElement(bounds, bar.Style, bar));

        // A label anchored on its Left edge is placed to the Right of the bar, and the reverse for
        // Right. Top anchoring places it below and Bottom anchoring above. Any other placement
        // falls back to Below.
        if (bar.Label?.Pipe(chartLabel => LabelMapElementModule.CreateLabelPoint(
                chartLabel,
                clippedBounds.Center,
                chartLabel.LabelPlacement is GanttMilestoneLabelPlacement { HorizontalAnchorPoint: HorizontalAnchorPoint.Left } ?
                    LabelPosition.Right :
                    chartLabel.LabelPlacement is GanttMilestoneLabelPlacement { HorizontalAnchorPoint: HorizontalAnchorPoint.Right } ?
                        LabelPosition.Left :
                        chartLabel.LabelPlacement is GanttMilestoneLabelPlacement { VerticalAnchorPoint: VerticalAnchorPoint.Top } ?
                            LabelPosition.Below :
                            chartLabel.LabelPlacement is GanttMilestoneLabelPlacement { VerticalAnchorPoint: VerticalAnchorPoint.Bottom } ? LabelPosition.Above : LabelPosition.Below,
                new Thickness(clippedBounds.Width * 0.51, processSize * 0.6, clippedBounds.Width * 0.51, processSize * 0.6),
                double.PositiveInfinity,
                double.PositiveInfinity,
                true)
            ) is { } labelPoint)
        {
            arrangeMap = arrangeMap.Add(labelPoint);
        }

        return (arrangeMap, processSize);
    }

    /// <summary>
    /// Positions the bracket below lineY and then pushes it further down until it clears what is
    /// already in the map. It yields the bracket and, when labelled, a label centred below it. The
    /// sequence is lazy, and callers enumerate it more than once.
    /// </summary>
    private static IEnumerable<ICollidablePlotElement> ArrangeBracket(GanttPlotBracket bracket, IDateAxis axis, double left, double lineY, IPlotArrangeMap map)
    {
        var size = bracket.Style.Size;
        var (bracketStart, _) = axis.GetClippedPosition(bracket.Start);
        var (bracketEnd, _) = axis.GetClippedPosition(bracket.End);

        var bounds = new Rectangle(left + bracketStart,
            lineY + ((size * c_globalMilestoneMarginFactor) - 3),
            bracketEnd - bracketStart,
            bracket.Style.Size);

        // Bumps the bracket straight down past any collidable element already in the map. It then
        // adds a fixed 3 units, which partly offsets the -3 in the initial Y.
        var offset = CollisionModule.OffsetToAvoidCollisions(map, Vector.Down, bounds);

        offset += new Vector(0, 3);

        var finalBounds = bounds.Offset(offset);

        yield return new GanttBracketMapElement(finalBounds, bracket);

        if (bracket.Label?.Pipe(x =>
                LabelMapElementModule.CreateLabelPoint(x,
                    finalBounds.Center,
                    LabelPosition.Below,
                    new Thickness(size * 0.8, size * 0.6, size * 0.8, size * 0.6),
                    double.PositiveInfinity,
                    double.PositiveInfinity,
                    true))
            is { } labelPoint)
        {
            yield return labelPoint;
        }
    }
    /// <summary>
    /// A shade spans the clipped date range horizontally and the whole given vertical extent.
    /// Brackets without a shade leave the map unchanged.
    /// </summary>
    private static IPlotArrangeMap ArrangeBracketShade(IDateAxis axis, double left, double top, double bottom, GanttPlotBracket bracket, IPlotArrangeMap map)
    {
        if (bracket.Shade is not { } shade)
        {
            return map;
        }

        var (bracketStart, _) = axis.GetClippedPosition(bracket.Start);
        var (bracketEnd, _) = axis.GetClippedPosition(bracket.End);

        var bounds = new Rectangle(left + bracketStart,
            top,
            bracketEnd - bracketStart,
            bottom - top);

        return map.Add(new GanttBracketShadeMapElement(bounds, bracket, shade));
    }

    /// <summary>
    /// The Where filter is redundant with the check inside ArrangeBracketShade, but it keeps
    /// shadeless brackets out of the fold.
    /// </summary>
    private static IPlotArrangeMap ArrangeBracketShades(IDateAxis axis, double left, double top, double bottom,
        ImmutableArray<GanttPlotBracket> brackets, IPlotArrangeMap arrangeMap)
    {
        return brackets
            .Where(x => x.Shade is not null)
            .Aggregate(arrangeMap, (map, bracket) => ArrangeBracketShade(axis, left, top, bottom, bracket, map));
    }

    /// <summary>
    /// Returns the map and the global row height actually needed. That is the larger of the given
    /// row height and the lowest bracket or label bottom, measured from the row top. For example, a
    /// height of 20 and a label bottom 26 below the top gives 26.
    /// </summary>
    private static (IPlotArrangeMap, double) ArrangeGlobalBrackets(IDateAxis axis, Rectangle globalBounds, ImmutableArray<GanttPlotBracket> globalBrackets, IPlotArrangeMap arrangeMap)
    {
        return globalBrackets.Aggregate((arrangeMap, globalBounds.Height), (a, bracket) =>
        {
            var (map, maxSize) = a;
            var elements = ArrangeBracket(bracket, axis, globalBounds.Left, globalBounds.Top, map);

            // Elements are enumerated here and again in AddRange, both times against the same map.
            // The collision offset is therefore computed from the same state both times.
            maxSize = elements.Select(x => x.BoundingBox.Bottom - globalBounds.Top)
                .Append(maxSize).Max();

            return (map.AddRange(elements), maxSize);
        });
    }
    /// <summary>
    /// Global milestones outside the axis range are dropped. The rest are ordered by date, and that
    /// order gives each label its priority vector. No activity index is attached, because the
    /// default of int? is null.
    /// </summary>
    private static IPlotArrangeMap ArrangeGlobalMilestones(IDateAxis axis, Rectangle globalBounds, ImmutableArray<GanttProcessMilestone> globalMilestones, IPlotArrangeMap arrangeMap)
    {
        var milestones = globalMilestones.Where(gm => gm.DateTime >= axis.MinValue && gm.DateTime <= axis.MaxValue)
            .OrderBy(x => x.DateTime)
            .SelectMany((gm, position) =>
            {
                // The marker band starts size*0.75 below the global row top and is one marker size
                // tall. ArrangeMilestone then centres the marker vertically in that band.
                var bounds = new Rectangle(globalBounds.Left, globalBounds.Top + (gm.Style.Size * c_globalMilestoneMarginFactor), globalBounds.Width, gm.Style.Size);

                return ArrangeMilestone(axis, gm, bounds, default, position);
            });

        return arrangeMap.AddRange(milestones);
    }

    /// <summary>
    /// Global milestones are placed before the global brackets, so brackets are pushed down below
    /// any milestone markers they would overlap. The returned height comes from the bracket fold,
    /// and it starts at the global row height.
    /// </summary>
    private static (IPlotArrangeMap, double) ArrangeGlobalRow(IDateAxis axis, Rectangle contentBounds,
        Rectangle globalBounds, GanttPlot ganttPlot,
        IPlotArrangeMap arrangeMap)
    {
        var rowHeight = globalBounds.Height;
        arrangeMap = ArrangeGlobalMilestones(axis,
            globalBounds,
            ganttPlot.GlobalMilestones,
            arrangeMap);

        // Global milestone lines extend past the content bottom by size*0.75. That is exactly
        // where ArrangeGlobalMilestones starts the marker band, so each line touches its marker.
        arrangeMap = ArrangeMilestoneLines(axis,
            contentBounds.Left,
            contentBounds.Top,
            m => contentBounds.Bottom + (m.Style.Size * c_globalMilestoneMarginFactor),
            arrangeMap,
            ganttPlot.GlobalMilestones);

        (arrangeMap, rowHeight) = ArrangeGlobalBrackets(axis,
            globalBounds,
            ganttPlot.GlobalBrackets,
            arrangeMap);

        return (arrangeMap, rowHeight);
    }

    /// <summary>
    /// Arranges one table row. The row is narrowed by its margins and by the padding from the
    /// earlier arrange data, with the height clamped at 0. Points are stacked first, then bars,
    /// milestones and brackets, in that order. The returned process size is the largest point or
    /// label height found, never less than the size passed in.
    /// </summary>
    private static (IPlotArrangeMap arrange, double processSize) ArrangeLine(GanttVectorLine line, IDateAxis axis,
        double rowTop, double rowHeight, Rectangle tableBounds, Rectangle contentBounds,
        GanttArrangeData? plotArrangeData,
        double processSize)
    {
        IPlotArrangeMap arrange = PlotArrangeMap.Empty;

        var lineBounds = new Rectangle(contentBounds.Left,
            tableBounds.Top + rowTop,
            contentBounds.Width,
            rowHeight);

        var innerLineBounds = lineBounds;
        // Earlier arrange data is indexed by Index - 1. Rows whose index is past the end of that
        // data simply get no extra padding.
        var activityIndex = line.Index - 1;

        innerLineBounds = innerLineBounds
            .Offset(0, line.Margin.Top)
            .WithHeight(Math.Max(0, innerLineBounds.Height - line.Margin.Top - line.Margin.Bottom));

        if (plotArrangeData is not null)
        {
            if (plotArrangeData.Lines.Length > activityIndex)
            {
                var lineArrange = plotArrangeData.Lines[activityIndex];

                innerLineBounds = innerLineBounds
                    .Offset(0, lineArrange.PaddingAbove)
                    .WithHeight(Math.Max(0, innerLineBounds.Height - lineArrange.PaddingAbove - lineArrange.PaddingBelow));
            }
        }

        // The points are trimmed to workdays when the axis breaks on weekends, and then greedily
        // packed into levels. Each level is arranged separately.
        var stacks = StacksForLine(line, axis.WeekendBreak, axis.Map);

        (arrange, processSize) = stacks
            .Aggregate((arrange, processSize), (a, x) =>
            {
            var (map, processHeight) = ArrangeActivityLevelPoints(x, stacks.Length, axis, innerLineBounds, processSize, a.Item1);
                return (map, Math.Max(a.processSize, processHeight));
            });

        var barStacks = BarStacksForLine(line, axis.WeekendBreak, axis.Map);

        arrange = barStacks.Aggregate(arrange,
            (arrangeMap, x) => ArrangeActivityLevelBars(x, barStacks.Length, axis, innerLineBounds, arrangeMap).Item1);

        var milestoneCollides = line.Milestones
            .Where(o => o.DateTime >= axis.MinValue && o.DateTime <= axis.MaxValue)
            .OrderBy(x => x.DateTime)
            .SelectMany((milestone, position) => ArrangeMilestone(axis, milestone, innerLineBounds, activityIndex, position));

        arrange = arrange.AddRange(milestoneCollides);

        // Brackets use the outer row's vertical centre, not the padded inner bounds. Each bracket
        // is collision-checked against everything the row has placed so far, including earlier
        // brackets.
        arrange = line.Brackets.Aggregate(arrange, (map, bracket) => map.AddRange(ArrangeBracket(bracket, axis, lineBounds.Left, lineBounds.CenterY, map)));

        return (arrange, processSize);
    }

    /// <summary>
    /// Builds a vertical line for each in-range milestone that has a non-zero line thickness. The
    /// line runs from the given top to a bottom chosen for each milestone. Zero-thickness
    /// milestones produce no element.
    /// </summary>
    private static IPlotArrangeMap ArrangeMilestoneLines(IDateAxis axis, double left, double top,
        Func<GanttProcessMilestone, double> bottom,
        IPlotArrangeMap arrangeMap, IEnumerable<GanttProcessMilestone> milestones)
    {
        var lines = milestones.Where(x => !x.Style.LineThickness.IsCloseTo(0d))
            .Where(x => x.DateTime >= axis.MinValue && x.DateTime <= axis.MaxValue)
            .Select(milestone =>
            {
                var xPosition = left + axis.GetPosition(milestone.DateTime, milestone.Location);
                var startPoint = new Point(xPosition, top);
                var endPoint = new Point(xPosition, bottom(milestone));

                var pen = Pen.Create(milestone.Style.LineColor, milestone.Style.LineThickness);
                var lineStyle = new Line(6, 3);

                return new GanttMilestoneLineMapElement(milestone, startPoint, endPoint, pen, lineStyle,
                    FunctionalList.Create([new LineSegment(startPoint, endPoint)]));
            });

        return arrangeMap.AddRange(lines);
    }

    /// <summary>
    /// The marker sits at the milestone's axis position, vertically centred in the given bounds.
    /// Its label has a priority vector of (iterator + 1, 0), so later milestones in date order get
    /// a larger priority component.
    /// </summary>
    private static IEnumerable<ICollidablePlotElement> ArrangeMilestone(IDateAxis axis, GanttProcessMilestone milestone,
        Rectangle lineBounds, int? activityIndex, int iterator)
    {
        var size = milestone.Style.Size;
        var xPosition = axis.GetPosition(milestone.DateTime, milestone.Location);
        var bounds = new Rectangle(lineBounds.Left + xPosition, lineBounds.Top, 0, lineBounds.Height);

        var position = bounds.Center;

        yield return new GanttMilestoneMapElement(position, milestone.Style, milestone, activityIndex);

        if (milestone.Label?.Pipe(chartLabel => LabelMapElementModule.CreateLabelPoint(
                chartLabel,
                position,
                chartLabel.LabelPlacement is GanttMilestoneLabelPlacement { HorizontalAnchorPoint: HorizontalAnchorPoint.Left } ?
                    LabelPosition.Right :
                    chartLabel.LabelPlacement is GanttMilestoneLabelPlacement { HorizontalAnchorPoint: HorizontalAnchorPoint.Right } ?
                        LabelPosition.Left :
                        chartLabel.LabelPlacement is GanttMilestoneLabelPlacement { VerticalAnchorPoint: VerticalAnchorPoint.Top } ?
                            LabelPosition.Below :
                            chartLabel.LabelPlacement is GanttMilestoneLabelPlacement { VerticalAnchorPoint: VerticalAnchorPoint.Bottom } ?
                                LabelPosition.Above :
                                LabelPosition.Below,
                new Thickness(size * 0.8, size * 0.6, size * 0.8, size * 0.6),
                double.PositiveInfinity,
                double.PositiveInfinity,
                true)?.WithPriorityVector(new Vector(iterator + 1, 0))
            ) is { } labelPoint)
        {
            yield return labelPoint;
        }
    }

    /// <summary>
    /// Like ArrangeBar, except the label is measured against the unclipped bar width. If the text
    /// is taller than processSize, the returned size grows to match, and the caller records that
    /// for the line's indentation. The label uses the style's alignments, laid against the clipped
    /// bounds.
    /// </summary>
    private static (IPlotArrangeMap, double processSize) ArrangePoint(IDateAxis axis, GanttVectorPoint point, Rectangle lineBounds, double processSize, IPlotArrangeMap arrangeMap)
    {
        var startPosition = axis.GetPosition(point.Start);
        var endPosition = axis.GetPosition(point.End);
        var (clippedStartPosition, _) = axis.GetClippedPosition(point.Start);
        var (clippedEndPosition, _) = axis.GetClippedPosition(point.End);

        var bounds = new Rectangle(lineBounds.Left + startPosition, lineBounds.Top + (lineBounds.Height / 2) - (processSize / 2), endPosition - startPosition, processSize);
        var clippedBounds = new Rectangle(lineBounds.Left + clippedStartPosition, lineBounds.Top + lineBounds.Height / 2 - processSize / 2, clippedEndPosition - clippedStartPosition, processSize);

        arrangeMap = arrangeMap.Add(new GanttProcessMapElement(bounds, point.Style, point));

        if (point.Label is { } chartLabel)
        {
            var textHeight = chartLabel.Element.Measure(new Size(bounds.Width, double.PositiveInfinity)).DesiredSize.Height;

            processSize = textHeight > processSize ? textHeight : processSize;

            var horizontalAnchorPoint = point.Style.LabelHorizontalAlignment.GetAnchorPoint();
            var verticalAnchorPoint = point.Style.LabelVerticalAlignment.GetAnchorPoint();

            var collide = LabelMapElementModule.CreateLabelPointParentMeasured(chartLabel, clippedBounds, horizontalAnchorPoint, verticalAnchorPoint,
                new Thickness(4, 0, 8, 0));

            if (collide is not null)
            {
                arrangeMap = arrangeMap.Add(collide);
            }
        }

        return (arrangeMap, processSize);
    }

    /// <summary>
    /// Folds over the lines in order, so each line's padding comes from collisions with every line
    /// already merged above it. It also updates the process size of the line's indentation to the
    /// largest size seen so far. The final step shifts the PaddingBelow values up by one: values
    /// [a, b, c] become [b, c, 0], so each line carries the value computed for the line under it.
    /// </summary>
    private static (IPlotArrangeMap arrangeMap, ImmutableArray<GanttLineArrangeData> arrange, ImmutableDictionary<int, double> processSizeMap)
        ArrangeVectorLines(IDateAxis axis, ImmutableDictionary<int, double> processSize, GanttArrangeData plotArrangeData, GanttVector vector,
            IMatrixInfoProvider info, Rectangle tableBounds, Rectangle axisBounds, Rectangle contentBounds)
    {
        IPlotArrangeMap baseArrange = PlotArrangeMap.Create(new Mapping.GanttAxisMapElement(axisBounds, axis));

        return vector.Lines
            .Aggregate((baseArrange, arrange: ImmutableArray<GanttLineArrangeData>.Empty, processSizeMap: processSize), (a, line) =>
            {
                var rowTop = info.GetRowTop(line.Index);
                var rowHeight = info.GetRowHeight(line.Index);
                // Lines at the same indentation share one entry, so a tall label in an earlier
                // line raises the size used by later lines at that indentation.
                var lineProcessSize = a.Item3[line.Indentation];


                var (lineArrange, lineHeight) = ArrangeLine(line, axis, rowTop, rowHeight, tableBounds, contentBounds, plotArrangeData, lineProcessSize);

                var (paddingAbove, paddingBelow) = CalculateActivityPadding(a.baseArrange, lineArrange);

                var merge = a.baseArrange.Merge(lineArrange);

                var arrange = a.Item2.Add(new GanttLineArrangeData(rowTop, rowHeight, line.Margin, paddingBelow, paddingAbove, line.NodePath));
                return (merge, arrange, a.Item3.SetItem(line.Indentation, Math.Max(lineProcessSize, lineHeight)));
            }, a =>
            {
                var arrange = a.arrange;
                var paddingBelow = arrange.Select(x => x.PaddingBelow)
                    .Skip(1)
                    .Append(0);

                var newArrange = arrange.Zip(paddingBelow, (line, below) =>
                    line with
                    {
                        PaddingBelow = below
                    })
                    .ToImmutableArray();

                return (a.Item1, newArrange, a.processSizeMap);

            });
    }

    /// <summary>
    /// Greedy interval packing on bars sorted by start. Each bar goes into the first level whose
    /// latest end is not after its start, or into a new level if none fits. For example, [1-5],
    /// [3-8] and [6-9] give level 0 = {1-5, 6-9} and level 1 = {3-8}.
    /// </summary>
    private static ImmutableArray<BarLevel> BarStacksForLine(GanttVectorLine line, bool weekendBreak, WeekdayStateMap weekdayStateMap)
    {
        return line.Bars
            .Select(x => TrimDates(x, weekendBreak, weekdayStateMap))
            .OrderBy(x => x.Start)
            .Aggregate(ImmutableArray<(ImmutableArray<GanttVectorBar> bars, DateTime endTime)>.Empty, (a, p) =>
            {
                var i = 0;

                // This scans until it finds a level that has ended by p.Start. An end equal to the
                // start counts as free, so bars that only touch share a level.
                for (; a.Length > i && a[i].Item2 > p.Start; i++)
                {
                }

                if (i >= a.Length)
                {
                    return a.Add((ImmutableArray.Create(p), p.End));
                }

                var (bars, endTime) = a[i];
                var newEndTime = p.End > endTime ? p.End : endTime;
                return a.SetItem(i, (bars.Add(p), newEndTime));
            }, a => a.Select((x, i) => new BarLevel(i, x.bars)).ToImmutableArray());
    }

    /// <summary>
    /// Measures how far the new row's processes and milestones, and separately its labels, would
    /// have to move down to clear what is already placed. The first value is returned as the
    /// padding above and the second as the padding below. A NaN offset, which can come from an
    /// empty set, is treated as 0.
    /// </summary>
    private static (double processAbove, double processBelow) CalculateActivityPadding(IPlotArrangeMap map, IPlotArrangeMap activityMap)
    {
        var activities = activityMap.OfType<GanttProcessMapElement>();
        var milestones = activityMap.OfType<GanttMilestoneMapElement>();

        var labels = activityMap.OfType<LabelMapElement>();

        var processLabelsAndMilestones = activities.Concat<ICollidablePlotElement>(milestones);

        var offset = CollisionModule.OffsetToAvoidCollisions(map, Vector.Down, processLabelsAndMilestones);
        var labelOffset = CollisionModule.OffsetToAvoidCollisions(map, Vector.Down, labels);

        var processAbove = offset.Y;
        var processBelow = labelOffset.Y;

        if (double.IsNaN(processAbove))
        {
            processAbove = 0;
        }

        if (double.IsNaN(processBelow))
        {
            processBelow = 0;
        }

        return (processAbove, processBelow);
    }


    /// <summary>
    /// This is a strict overlap test, so a bar that only touches the axis range at one end is
    /// excluded.
    /// </summary>
    private static bool IsBarInsideBounds(IDateAxis axis, GanttVectorBar ganttVectorBar)
    {
        return ganttVectorBar.Start < axis.MaxValue && ganttVectorBar.End > axis.MinValue;
    }

    private static bool IsProcessInsideBounds(IDateAxis axis, GanttVectorPoint ganttVectorPoint)
    {
        return ganttVectorPoint.Start < axis.MaxValue && ganttVectorPoint.End > axis.MinValue;
    }

    private sealed record BarLevel(int Level, ImmutableArray<GanttVectorBar> Bars);
    private sealed record ProcessLevel(int Level, ImmutableArray<GanttVectorPoint> Points);

    /// <summary>
    /// The height is the top gap, the bracket size and 3 units, plus the label height when there is
    /// a label. For example, size 8 gives 6 + 8 + 3 = 17. A bracket without a style yields null,
    /// and MeasureGlobalRowHeight drops it.
    /// </summary>
    private static double? MeasureGlobalBracketHeight(GanttPlotBracket bracket)
    {
        if (bracket.Style is not { } style)
        {
            return null;
        }


        var size = bracket.Style.Size;
        var offset = size * c_globalMilestoneMarginFactor + size + 3;

        if (bracket.Label is not { } label)
        {
            return offset;
        }

        var labelHeight = label.Element.Measure(Size.Infinite).DesiredSize.Height;

        return offset + labelHeight;
    }
    /// <summary>
    /// Uses the same sum as brackets. The label height is added only for labels anchored at the
    /// horizontal centre, because left or right anchored labels sit beside the marker rather than
    /// below it.
    /// </summary>
    private static double? MeasureGlobalMilestoneHeight(GanttProcessMilestone milestone)
    {
        var size = milestone.Style.Size;
        var offset = size * c_globalMilestoneMarginFactor + size + 3;

        if (milestone.Label is not { } label)
        {
            return offset;
        }

        var labelHeight = label.Element.Measure(Size.Infinite).DesiredSize.Height;

        var hAlign = label.LabelPlacement;

        return hAlign is GanttMilestoneLabelPlacement { HorizontalAnchorPoint: HorizontalAnchorPoint.Center } ?
            offset + labelHeight :
            offset;
    }

    /// <summary>
    /// Null means there is no global row, and the caller treats that as needing no height.
    /// Otherwise the row height is the tallest milestone or bracket measurement. DefaultIfEmpty
    /// covers the case where every measurement was dropped as null.
    /// </summary>
    private static double? MeasureGlobalRowHeight(GanttPlot plot)
    {
        return
            plot.GlobalMilestones.IsEmpty && plot.GlobalBrackets.IsEmpty
                ? null
                : plot.GlobalMilestones.Select(MeasureGlobalMilestoneHeight)
                    .Concat(plot.GlobalBrackets.Select(MeasureGlobalBracketHeight))
                    .ExceptNulls()
                    .DefaultIfEmpty()
                    .Max();
    }
    /// <summary>
    /// The minimum process size is the tallest label placed inside a point. It is 4 when none of
    /// the lines has such a label.
    /// </summary>
    private static double MeasureMinProcessSizeForLines(IEnumerable<GanttVectorLine> lines)
    {
        return lines.SelectMany(x => x.Points)
            .Select(x => x.Label)
            .ExceptNulls()
            .Where(x => x.LabelPlacement is LabelPlacementInside)
            .Select(x => x.Element.Measure(Size.Infinite).DesiredSize.Height)
            .DefaultIfEmpty(4d)
            .Max();
    }

    private static ImmutableDictionary<int, double> MeasureMinProcessSize(GanttVector vector)
    {
        return vector.Lines.GroupBy(x => x.Indentation)
            .ToImmutableDictionary(x => x.Key, MeasureMinProcessSizeForLines);
    }
    /// <summary>
    /// Uses the same greedy level packing as BarStacksForLine, applied to points. Measure and
    /// ArrangeLine both call it, so the stack counts they use agree.
    /// </summary>
    private static ImmutableArray<ProcessLevel> StacksForLine(GanttVectorLine line, bool weekendBreak, WeekdayStateMap weekdayStateMap)
    {
        return line.Points
            .Select(x => TrimDates(x, weekendBreak, weekdayStateMap))
            .OrderBy(x => x.Start)
            .Aggregate(ImmutableArray<(ImmutableArray<GanttVectorPoint> points, DateTime endTime)>.Empty, (a, p) =>
            {
                var i = 0;

                for (; a.Length > i && a[i].Item2 > p.Start; i++)
                {
                }

                if (i >= a.Length)
                {
                    return a.Add((ImmutableArray.Create(p), p.End));
                }

                var (points, endTime) = a[i];
                var newEndTime = p.End > endTime ? p.End : endTime;
                return a.SetItem(i, (points.Add(p), newEndTime));
            }, a => a.Select((x, i) => new ProcessLevel(i, x.points)).ToImmutableArray());
    }

    /// <summary>
    /// With a weekend break, the start moves forward to a workday start and the end moves back to a
    /// workday end. Without one, the bar is returned unchanged.
    /// </summary>
    private static GanttVectorBar TrimDates(GanttVectorBar x, bool weekendBreak, WeekdayStateMap weekdayStateMap)
    {
        if (!weekendBreak)
        {
            return x;
        }

        return new GanttVectorBar(
            x.Start.GetClosestNextWorkdayStartDate(weekdayStateMap),
            x.End.GetClosestPreviousWorkdayEndDate(weekdayStateMap),
            x.Path,
            x.Style,
            x.Label);
    }

    private static GanttVectorPoint TrimDates(GanttVectorPoint x, bool weekendBreak, WeekdayStateMap weekdayStateMap)
    {
        if (!weekendBreak)
        {
            return x;
        }

        return new GanttVectorPoint(
            x.Start.GetClosestNextWorkdayStartDate(weekdayStateMap),
            x.End.GetClosestPreviousWorkdayEndDate(weekdayStateMap),
            x.Path,
            x.Style,
            x.Label);
    }

    /// <summary>
    /// Draws from an arrange result produced earlier. The axis is rendered over the table height
    /// minus the global row, and the arranged elements are clipped to the primary column across the
    /// full table height.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(GanttPlotRenderingPackage plotData, GanttPlotVectorRenderingPackage vectorData)
    {
        var xAxis = plotData.ArrangeData.DateAxis;
        var plotArrangeData = plotData.ArrangeData;
        var vector = vectorData.PlotVector;
        var info = plotData.Info;

        var tableBounds = plotData.TableBounds;
        var tableOffset = (Vector)tableBounds.Point;

        var primaryColumnIndex = vector.PrimaryIndex;
        var primaryColumnLeft = info.GetColumnLeft(primaryColumnIndex);
        var primaryColumnWidth = info.GetColumnRight(primaryColumnIndex) - primaryColumnLeft;
        var primaryColumnTop = info.GetRowTop(0);
        var primaryColumnBottom = info.GetRowBottom(0);

        var axisBounds = new Rectangle(tableBounds.Left + primaryColumnLeft,
            tableBounds.Top + primaryColumnTop,
            primaryColumnWidth,
            primaryColumnBottom - primaryColumnTop);

        // GlobalHeight is the row height returned by ArrangeGlobalRow, so axis rendering stops
        // above the global row.
        var innerTableHeight = tableBounds.Height - plotArrangeData.GlobalHeight;

        var clipBounds = new Rectangle(tableBounds.Left + primaryColumnLeft,
            tableBounds.Top,
            primaryColumnWidth,
            tableBounds.Height);

        var renderables = GanttDateAxisComponent.RenderAxisLegacy(
            new Rectangle(
                tableBounds.Left,
                tableBounds.Top,
                tableBounds.Width,
                innerTableHeight),
            axisBounds,
            xAxis,
            plotData.Plot);

        var arrangeRender = plotArrangeData.ArrangeMap.Render(tableOffset, clipBounds);

        return arrangeRender
            .Concat(renderables);

    }
}
