/*
 * Arranges a vertical stacked area plot. For each category row, data point values are stacked
 * upward from zero along the value axis, and each point records the running sum it reaches.
 * Arrange drives a fixed sequence in which every step returns a new arrange map.
 * CalculateAllDataPoints fills one stacked container with a zero baseline point per category, the
 * series points and optional total labels. AreaModule turns that container into series segments.
 * Then come markers, point labels, the container's own map, full-series labels, total-label
 * pushing and finally auxiliaries. The class keeps no state, and CalculateMinMax supplies the
 * stacked value range for the axis.
 */
using Dratanor.Elements.Extensions;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class AreaStackedVerticalPlotComponent : IPlotVectorComponent, IPlotValueProvider
{
    /// <summary>
    /// With a private constructor on a sealed class, this field holds the only instance.
    /// </summary>
    public static readonly AreaStackedVerticalPlotComponent Instance = new();

    private AreaStackedVerticalPlotComponent()
    {

    }

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // Any space other than a vertical categorical one, or any vector other than a vertical
        // one, leaves the package untouched and adds nothing to its map.
        if (vectorPackage.Space is not VerticalCategoricalPlotSpace space)
        {
            return vectorPackage;
        }
        if (vectorPackage.PlotVector is not PlotVectorVertical vector)
        {
            return vectorPackage;
        }
        var plotGuides = new PlotGuides(space.Bounds.Left, space.Origo.X, space.Bounds.Right, PlotCutAway.FromSpace(space));
        // The origin thickness from AxisModule is passed to AreaModule.CreateSeries along with the
        // points and space.
        double origin = AxisModule.GetOriginThickness(plotGuides, vector.CategoryAxis, vector.OrigoLine);
        var arrangeMap = vectorPackage.ArrangeMap;

        var valuePoints = CalculateAllDataPoints(vector, space, plotPackage.Info);
        var seriesSegments = AreaModule.CreateSeries(valuePoints, space, origin, ChartDirection.Vertical);

        var areaPlotMapElement = new AreaPlotMapElement(seriesSegments, valuePoints, space.Bounds, plotGuides);
        arrangeMap = arrangeMap.Add(areaPlotMapElement);
        arrangeMap = CreateMarkers(arrangeMap, valuePoints);
        IPlotArrangeMap markerLabels = valuePoints.CreateVerticalSeriesLabels(vector.GetAxisBreakVisuals(), plotPackage.Info);
        arrangeMap = arrangeMap.Merge(markerLabels);
        arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);
        // Full-series labels are laid out after the point labels and the container's map are
        // merged, so their collision check runs against the labels already in the map.
        arrangeMap = LayoutFullSeriesLabels(arrangeMap, seriesSegments, vector, space);

        arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Right);
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

        return vectorPackage with { ArrangeMap = arrangeMap };
    }

    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        return PlotComponentResources.CalculateStackedMinMax(vector);
    }

    /// <summary>
    /// Tolerance for the total-label range check below: a stack end of 100.0000005 on an axis with
    /// MaxValue 100 still shows its total label.
    /// </summary>
    private const double c_clippingThreshold = 1E-06;

    /// <summary>
    /// Added to the x position of the stack end, so a total label starts this far beyond the end of
    /// its stack.
    /// </summary>
    private const double c_totalLabelMargin = 2;

    /// <summary>
    /// Multi-item clusters are arranged only when their first item is a stacked value jump; every
    /// other cluster kind leaves the map unchanged. An empty cluster gives a null first item, which
    /// falls to the default arm and returns the map as is.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<AreaPoint> valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
        {
            return arrangeMap;
        }
        var clusters = AuxiliaryModule.OrderAndClusterAuxiliaries(vector);

        foreach (var cluster in clusters)
        {
            var first = cluster.FirstOrDefault();
            arrangeMap = cluster.Skip(1).Any()
                ? first switch
                {
                    StackedValueJumpAuxiliary _ => StackedValueJumpVerticalComponent.Instance.ArrangeCluster(cluster, plotPackage, vectorPackage, arrangeMap),
                    _ => arrangeMap,
                }
                : first switch
                {
                    StackedValueJumpAuxiliary v => StackedValueJumpVerticalComponent.Instance.Arrange(v, plotPackage, vectorPackage, arrangeMap),
                    LevelDifferenceAuxiliary d => LevelDifferenceVerticalComponent.FromAreaPoint(valuePoints).Arrange(d, plotPackage, vectorPackage, arrangeMap),
                    StackedCagrAuxiliary v => AuxiliaryComponents.AreaCagrVerticalComponent.Instance.Arrange(v, plotPackage, vectorPackage, arrangeMap),
                    ValueLineAuxiliary l => ValueLineVerticalComponent.Instance.Arrange(l, plotPackage, vectorPackage, arrangeMap),
                    _ => arrangeMap,
                };
        }

        return arrangeMap;
    }

    /// <summary>
    /// Cast throws if any category is not a CategoryStacked. Each category's row top and height
    /// come from the matrix info. Categories whose cell guides are invalid, or whose position on
    /// the category axis is null, get no points at all.
    /// </summary>
    private static ValuePointContainerStacked<AreaPoint> CalculateAllDataPoints(PlotVectorVertical vector, VerticalCategoricalPlotSpace space, IMatrixInfoProvider info)
    {
        var valuePoints = new ValuePointContainerStacked<AreaPoint>(ValuePointOrderingMode.PositionY);

        var categories = vector.Categories.Cast<CategoryStacked>().ToArray();
        foreach (var category in categories)
        {
            int categoryIndex = category.Index;
            var top = info.GetRowTop(categoryIndex);
            var height = info.GetRowHeight(categoryIndex);
            var bottom = top + height;

            var cellGuides = new VerticalCellGuides(top, bottom, category.Margin);
            if (!cellGuides.IsValid)
            {
                continue;
            }

            var categoryPosition = space.CategoryAxis.GetUnclippedPosition(categoryIndex);
            if (categoryPosition is null)
            {
                continue;
            }

            // The total label's vertical anchor follows the row: index 0 anchors at the top, the
            // last index anchors at the bottom, and the others are centred. With a single
            // category, the index-0 test wins and the anchor is Top.
            var totalLabelAnchor = VerticalAnchorPoint.Middle;
            if (categoryIndex == 0)
            {
                totalLabelAnchor = VerticalAnchorPoint.Top;
            }
            else if (categoryIndex + 1 == categories.Length)
            {
                totalLabelAnchor = VerticalAnchorPoint.Bottom;
            }
            CalculatePointsForCategory(categoryPosition, space, category, valuePoints, totalLabelAnchor);
        }
        return valuePoints;
    }

    /// <summary>
    /// Adds one baseline point at value 0 for the category, then one point per area-styled data
    /// point at its cumulative stack position, then an optional total label beyond the stack end.
    /// </summary>
    private static void CalculatePointsForCategory(ClippedPosition categoryPosition, VerticalCategoricalPlotSpace space, CategoryStacked category, ValuePointContainerStacked<AreaPoint> container, VerticalAnchorPoint totalLabelAnchor)
    {
        // Returning on empty data also guards the DataPoints[0] access below, which supplies the
        // baseline's node path.
        if (!category.DataPoints.Any())
        {
            return;
        }
        var stack = new SingleValueStack();

        // Don't create or iterate the point collection if we have no data
        // this will just waste time and CPU cycles.

        // Create the first (0, 0) value
        var x = space.ValueClippedPosition(0);
        var value = x.Position;
        var clipping = x.ClippingLocation;
        var categoryValue = categoryPosition.Position;

        var style = new AreaPlotElementStyle(global::Grunt.Chromatics.Colors.Transparent, Enums.MarkerKind.None, global::Grunt.Chromatics.Colors.Transparent, 0);

        // The baseline point has series index -1, a transparent, marker-less style, no label and
        // value 0, so the first area starts on the value axis zero.
        var keyValue = new AreaPoint(new Point(value, categoryValue), style, null, clipping, categoryPosition.ClippingLocation, category.Index, -1, -1, category.DataPoints[0].SeriesSyntaxNodePath, 0);
        container.Add(keyValue);

        var valueAxis = space.ValueAxis;
        int index = 0;
        foreach (var dataPoint in category.DataPoints)
        {
            // Points without an area style add nothing: they are not pushed on the stack and do
            // not advance index.
            if (dataPoint.Style is not AreaPlotElementStyle areaPlotPointStyle)
            {
                continue;
            }

            // A missing value counts as 0, so it adds a point without raising the stack.
            double v = dataPoint.DataPoint.GetValueOrDefault();

            // Label visibility and the position below both use the mark before this value is
            // pushed. With a mark of 10 and v of 5, the point is placed at value 15.
            bool labelVisible = SeriesLabelModule.LabelIsVisible(v, stack.Mark, valueAxis, dataPoint.CategoryIndex, space.CategoryAxis);
            value = space.ValueUnclippedPosition(stack.Mark + v);
            clipping = valueAxis.CalculateClippingLocation(stack.Mark + v);

            var displayChartLabel = labelVisible ? dataPoint.Label : null;

            // Index counts only area-styled points, so it can differ from the data point's
            // position in the category.
            var areaPoint = new AreaPoint(new Point(value, categoryValue), areaPlotPointStyle, displayChartLabel, clipping, categoryPosition.ClippingLocation, dataPoint.CategoryIndex, dataPoint.SeriesIndex, index, dataPoint.SeriesSyntaxNodePath, v);
            container.Add(areaPoint);

            stack.Push(v);
            index++;
        }

        // A total label is made only when the final stack mark lies strictly inside the value axis
        // range, widened by the clipping threshold on both sides.
        if (category.PositiveTotalChartLabel is not null && stack.Mark < valueAxis.MaxValue + c_clippingThreshold && stack.Mark > valueAxis.MinValue - c_clippingThreshold)
        {
            // On a non-continuous category axis the label always passes this check; on a
            // continuous axis, the category must be within bounds.
            if (space.CategoryAxis is not IContinuousCategoryAxis continuousCategoryAxis || continuousCategoryAxis.CategoryIsInBounds(category.Index))
            {
                var label = category.PositiveTotalChartLabel;
                var size = label.Size;
                var labelX = space.ValueUnclippedPosition(stack.Mark) + c_totalLabelMargin;

                // The label's y follows the anchor. Top keeps its top edge on the category line,
                // Middle centres it (a 12-high label moves up 6), and Bottom puts its bottom edge
                // on the line.
                double labelY = categoryValue;
                if (totalLabelAnchor == VerticalAnchorPoint.Middle)
                {
                    labelY -= size.Height / 2;
                }
                else if (totalLabelAnchor == VerticalAnchorPoint.Bottom)
                {
                    labelY -= size.Height;
                }

                var bounds = new Rectangle(labelX, labelY, size.Width, size.Height);
                LabelMapElement map;
                // A manual relative placement shifts the bounds by its offset. It then anchors the
                // label back to the stack end on the category line.
                if (label.LabelPlacement is LabelPlacementManualRelative manualLabel)
                {
                    bounds = bounds.Offset(manualLabel.Offset);
                    var anchor = LabelAnchoring.Create(new Point(labelX, categoryPosition.Position), bounds, true);
                    map = LabelMapElement.Create(label, bounds).WithAnchoring(anchor);
                }
                else
                {
                    map = LabelMapElement.Create(label, bounds);
                }

                container.Add(map);
            }
        }
    }

    /// <summary>
    /// A marker is added only for unclipped points whose style asks for one.
    /// </summary>
    private static IPlotArrangeMap CreateMarkers(IPlotArrangeMap arrangeMap, ValuePointContainerStacked<AreaPoint> valuePoints)
    {
        var bars = valuePoints.Series.Skip(1); // Skip the first series since it is invisible

        foreach (var bar in bars)
        {
            foreach (var point in bar.Values)
            {
                if (point.ValueClipping == ClippingLocation.None && point.Style.MarkerKind != Enums.MarkerKind.None)
                {
                    arrangeMap = arrangeMap.Add(new AreaMarkerMapElement(point.Location, point.Style, point.NodeKey));
                }
            }
        }

        return arrangeMap;
    }

    /// <summary>
    /// Series labels are matched to segment lists by position, and Zip stops at the shorter
    /// sequence. Series with no segments or no label are dropped. Labels are placed lowest first,
    /// by descending Y, and each non-manual label moves up past the label elements already in the
    /// map, including those added earlier in this fold. Manual labels are added where they were
    /// placed.
    /// </summary>
    private static IPlotArrangeMap LayoutFullSeriesLabels(IPlotArrangeMap map, ImmutableArray<ImmutableArray<SeriesSegmentData>> seriesSegments, ICategoricalPlotVector vector, VerticalCategoricalPlotSpace space) =>
        seriesSegments
            .Zip(vector.Series, (a, b) => (Segments: a, Label: b.Label))
            .Where(x => x.Segments.Any() && x.Label is not null)
            .Select(x => (x.Segments, Label: x.Label!))
            .Select(x => AreaModule.PlaceFullSeriesLabelVertical(x.Segments, x.Label, space))
            .OrderByDescending(x => x.Bounds.Y)
            .Aggregate(map, (a, x) =>
            {
                if (!x.IsManual)
                {
                    x = x.Offset(a.OffsetToAvoidCollisions(Vector.Up, x => x is LabelMapElement, x.Bounds));
                }

                return a.Add(x);
            });
}
