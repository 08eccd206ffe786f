/*
 * Lays out a stacked area chart whose categories run down the rows and whose values run across.
 * For each category row, every area data point is stacked on the running total of the ones before
 * it, giving points on the value axis plus an optional total label. Those points go into one
 * ValuePointContainerStacked, which the later steps read. Arrange passes an immutable arrange map
 * through each step and keeps the returned map, so the order of steps decides what later collision
 * and push steps can see. The class holds no mutable state and is used through its single
 * Instance.
 */
using System.Collections.Immutable;
using Dratanor.Library.Collections;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class AreaStackedVerticalPlotComponent : IPlotVectorComponent, IPlotValueProvider
{
    private AreaStackedVerticalPlotComponent() { }

    public static readonly AreaStackedVerticalPlotComponent Instance = new();

    /// <summary>
    /// Tolerance that still shows a total landing exactly on an axis limit: with axis max 100, a
    /// stack total of 100.0000005 is below 100 + 1e-6 and keeps its label.
    /// </summary>
    private const double c_clippingThreshold = 1e-6;
    /// <summary>
    /// Gap added between the end of the stack and the left edge of the total label.
    /// </summary>
    private const double c_totalLabelMargin = 2.0;

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // Any other space or vector type returns the package unchanged, so nothing is arranged.
        if (vectorPackage.Space is not VerticalCategoricalPlotSpace space) return vectorPackage;
        if (vectorPackage.PlotVector is not PlotVectorVertical vector) return vectorPackage;

        // Calculate origin guidelines
        double originThickness = AxisModule.GetOriginThickness(new PlotGuides(space.Bounds.Left, space.Origo.X,
            space.Bounds.Right, PlotCutAway.FromSpace(space)), vector.CategoryAxis, vector.OrigoLine);

        // Get arrange map from package
        IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;

        // Get value points
        ValuePointContainerStacked<AreaPoint> valuePointContainer = CalculateAllDataPoints(vector, space, plotPackage.Info);

        // Add arrangements
        ImmutableArray<ImmutableArray<SeriesSegmentData>> seriesSegments = AreaModule.CreateSeries(valuePointContainer, space, originThickness, ChartDirection.Vertical);
        // The area element holds the built segments, the point container and the space bounds.
        AreaPlotMapElement areaPlotMapElement = new(seriesSegments, valuePointContainer, space.Bounds);
        arrangeMap = arrangeMap.Add(areaPlotMapElement);

        // Create markers
        arrangeMap = CreateMarkers(arrangeMap, valuePointContainer);

        // Create labels
        IPlotArrangeMap labelMap = SeriesLabelModule.CreateVerticalSeriesLabels(valuePointContainer, vector.GetAxisBreakVisuals(), plotPackage.Info);
        // Point labels are merged before full-series labels are laid out, so the collision step
        // below already sees them.
        arrangeMap = arrangeMap.Merge(labelMap);

        // Get child arrange maps
        arrangeMap = arrangeMap.Merge(valuePointContainer.ArrangeMap);

        // Place full series labels
        arrangeMap = LayoutFullSeriesLabels(arrangeMap, seriesSegments, vector, space);

        // Push total labels
        arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Right);

        // Arrange auxilliares
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePointContainer);

        // Auxiliary shapes are arranged last, on a map that already holds every area, marker and
        // label.
        arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);

        // Only the arrange map is replaced; the rest of the package is copied as it is.
        return vectorPackage with { ArrangeMap = arrangeMap };
    }

    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector) 
        => PlotComponentResources.CalculateStackedMinMax(vector);

    private static ValuePointContainerStacked<AreaPoint> CalculateAllDataPoints(PlotVectorVertical vector, VerticalCategoricalPlotSpace space, IMatrixInfoProvider info)
    {
        ValuePointContainerStacked<AreaPoint> container = new(ValuePointOrderingMode.PositionY);
        // Cast throws if any category is not a CategoryStacked.
        CategoryStacked[] categories = vector.Categories.Cast<CategoryStacked>().ToArray();

        foreach (CategoryStacked category in categories)
        {
            int categoryIndex = category.Index;
            double categoryTop = info.GetRowTop(categoryIndex);
            double categoryHeight = info.GetRowHeight(categoryIndex);
            double categoryBottom = categoryTop + categoryHeight;
            VerticalCellGuides guides = new(categoryTop, categoryBottom, category.Margin);
            // Rows whose guides are not valid are skipped entirely, points and total label alike.
            if (!guides.IsValid) continue;

            ClippedPosition? categoryPosition = space.CategoryAxis.GetUnclippedPosition(categoryIndex);
            if (categoryPosition is null) continue;

            // With 3 categories, index 0 gets Top, index 1 gets Middle and index 2 gets Bottom. A
            // single category gets Top, because index 0 is checked first.
            VerticalAnchorPoint totalLabelAnchor = VerticalAnchorPoint.Middle;
            if (categoryIndex == 0)
                totalLabelAnchor = VerticalAnchorPoint.Top;
            else if (categoryIndex + 1 == categories.Length)
                totalLabelAnchor = VerticalAnchorPoint.Bottom;

            CalculatePointsForCategory(categoryPosition, space, category, container, totalLabelAnchor);
        }

        return container;
    }
    
    private static void CalculatePointsForCategory(ClippedPosition categoryPosition, VerticalCategoricalPlotSpace space, CategoryStacked category, ValuePointContainerStacked<AreaPoint> container, VerticalAnchorPoint totalLabelAnchor)
    {
        // An empty category adds no baseline point and no total label.
        if (category.DataPoints.Length == 0) return;

        // First value point must be added manually since the container's empty.
        SingleValueStack stack = new();
        (double valuePosition, ClippingLocation valueClipping) = space.ValueClippedPosition(0);
        // The baseline point sits at value 0 with an empty style, no label, series and point index
        // -1, and a value of 0. It uses the first data point's node path.
        AreaPoint first = new(new Point(valuePosition, categoryPosition.Position), AreaPlotElementStyle.Empty, null, valueClipping, categoryPosition.ClippingLocation, category.Index, -1, -1, category.DataPoints[0].SeriesSyntaxNodePath, 0);
        container.Add(first);

        IValueAxis axis = space.ValueAxis;
        int pointIndex = 0;
        foreach (ChartDataPoint dataPoint in category.DataPoints)
        {
            // Points without an area style add nothing to the stack and do not advance pointIndex,
            // so the indices of the kept points stay consecutive.
            if (dataPoint.Style is not AreaPlotElementStyle style) continue;
            // A missing value counts as 0, so that point sits where the previous stack ended.
            double value = dataPoint.DataPoint ?? 0;
            bool writeLabel = SeriesLabelModule.LabelIsVisible(value, stack.Mark, axis, dataPoint.CategoryIndex, space.CategoryAxis);
            // Position and clipping use the cumulative total: with Mark 30 and value 20, both are
            // computed for 50. Label visibility gets the value and the base separately.
            double valuePos = space.ValueUnclippedPosition(stack.Mark + value);
            ClippingLocation pointClipping = space.ValueAxis.CalculateClippingLocation(stack.Mark + value);
            ChartLabel? label = writeLabel ? dataPoint.Label : null;
            AreaPoint point = new(new Point(valuePos, categoryPosition.Position), style, label, pointClipping, categoryPosition.ClippingLocation, dataPoint.CategoryIndex, dataPoint.SeriesIndex, pointIndex, dataPoint.SeriesSyntaxNodePath, value);
            container.Add(point);
            // The push comes only after the point is built, because the point uses the current
            // Mark as its base.
            stack.Push(value);
            pointIndex++;
        }

        // Total label
        if (category.PositiveTotalChartLabel != null
            && stack.Mark < axis.MaxValue + c_clippingThreshold && stack.Mark > axis.MinValue - c_clippingThreshold
            && (space.CategoryAxis is not IContinuousCategoryAxis catAxis || catAxis.CategoryIsInBounds(category.Index)))
        {
            ChartLabel totalLabel = category.PositiveTotalChartLabel;
            Size totalSize = totalLabel.Size;
            // For a stack ending at position 240, the label's left edge is 242.
            double labelX = space.ValueUnclippedPosition(stack.Mark) + c_totalLabelMargin;
            double catY = categoryPosition.Position;
            // With the category at 100 and a label height of 12, Middle gives a top of 94, Bottom
            // gives 88, and Top leaves it at 100.
            switch (totalLabelAnchor)
            {
                case VerticalAnchorPoint.Middle:
                    catY -= totalSize.Height / 2.0;
                    break;
                case VerticalAnchorPoint.Bottom:
                    catY -= totalSize.Height;
                    break;
            }
            Rectangle totalLabelRect = new(labelX, catY, totalSize.Width, totalSize.Height);

            switch (totalLabel.LabelPlacement)
            {
                // A manual relative placement shifts the rectangle and adds a drawn line back to
                // the unshifted anchor at the end of the stack.
                case Plotting.LabelPlacementManualRelative relative:
                    totalLabelRect = totalLabelRect.Offset(relative.Offset);
                    PlotRendering.Mapping.LabelAnchoring anchoring = PlotRendering.Mapping.LabelAnchoring.Create(new Point(labelX, categoryPosition.Position), totalLabelRect, drawLine: true);
                    PlotRendering.Mapping.LabelMapElement element = PlotRendering.Mapping.LabelMapElement.Create(totalLabel, totalLabelRect).WithAnchoring(anchoring);
                    container.Add(element);
                    break;
                default:
                    PlotRendering.Mapping.LabelMapElement element2 = PlotRendering.Mapping.LabelMapElement.Create(totalLabel, totalLabelRect);
                    container.Add(element2);
                    break;
            }
        }
    }

    private static IPlotArrangeMap CreateMarkers(IPlotArrangeMap arrangeMap, ValuePointContainerStacked<AreaPoint> valuePoints)
    {
        // Start at 1 to skip the anchor series
        foreach (SeriesData<AreaPoint> series in valuePoints.Series.Skip(1))
        {
            foreach (AreaPoint valuePoint in series.Values)
            {
                // Markers are added only for points that are not clipped on the value axis and
                // whose style names a marker kind.
                if (valuePoint.ValueClipping == ClippingLocation.None && valuePoint.Style.MarkerKind != MarkerKind.None)
                    arrangeMap = arrangeMap.Add(new PlotRendering.Mapping.AreaMarkerMapElement(valuePoint.Location, valuePoint.Style, valuePoint.NodeKey));
            }
        }

        return arrangeMap;
    }

    private static IPlotArrangeMap LayoutFullSeriesLabels(IPlotArrangeMap map, ImmutableArray<ImmutableArray<SeriesSegmentData>> seriesSegments, PlotVectorVertical vector, VerticalCategoricalPlotSpace space)
    {
        // Segment lists are paired with series by position, and Zip stops at the shorter sequence.
        // Series with no segments or no label are dropped.
        return seriesSegments
            .Zip(vector.Series, static (a, b) => (Segments: a, LabelData: b.Label))
            .Where(static x => x.Segments.Any() && x.LabelData != null)
            .Select(static x => (x.Segments, LabelData: x.LabelData!))
            .Select(x => FullSeriesLabelModule.PlaceFullSeriesLabelVertical(x.Segments, x.LabelData, space))
            .OrderByDescending(static x => x.Bounds.Y)
            .Aggregate(map, static (IPlotArrangeMap a, PlotRendering.Mapping.LabelMapElement x) =>
            {
                if (!x.IsManual)
                {
                    x = x.Offset(CollisionModule.OffsetToAvoidCollisions(a, Vector.Up, static b => b is PlotRendering.Mapping.LabelMapElement, [x.Bounds]));
                }
                return a.Add(x);
            });
    }

    private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<AreaPoint> valuePoints)
    {
        // Vectors that are not categorical get no auxiliaries.
        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector) return arrangeMap;

        IEnumerable<IEnumerable<IPlotAuxiliary>> clusters = AuxiliaryModule.OrderAndClusterAuxiliaries(vector);
    
        foreach (IEnumerable<IPlotAuxiliary> cluster in clusters)
        {
            IPlotAuxiliary? first = cluster.FirstOrDefault();
            // Clusters with more than one auxiliary are arranged together only when the first one
            // is a stacked value jump; any other cluster leaves the map unchanged.
            if (cluster.Skip(1).Any())
            {
                arrangeMap = first switch
                {
                    StackedValueJumpAuxiliary => StackedValueJumpVerticalComponent.Instance.ArrangeCluster(
                        cluster,
                        plotPackage,
                        vectorPackage,
                        arrangeMap),
                    _ => arrangeMap
                };
                continue;
            }

            // Single auxiliaries are dispatched by type. An empty cluster has a null first element
            // and falls to the default arm.
            arrangeMap = first switch
            {
                StackedValueJumpAuxiliary jump => StackedValueJumpVerticalComponent.Instance.Arrange(jump, plotPackage, vectorPackage, arrangeMap),
                LevelDifferenceAuxiliary levelDifference => LevelDifferenceVerticalComponent.FromAreaPoint(valuePoints).Arrange(levelDifference, plotPackage, vectorPackage, arrangeMap),
                StackedCagrAuxiliary cagr => AreaCagrVerticalComponent.Instance.Arrange(cagr, plotPackage, vectorPackage, arrangeMap),
                ValueLineAuxiliary line => ValueLineVerticalComponent.Instance.Arrange(line, plotPackage, vectorPackage, arrangeMap),
                _ => arrangeMap,
            };
        }

        return arrangeMap;
    }
}
